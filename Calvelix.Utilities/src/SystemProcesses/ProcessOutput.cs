namespace Calvelix.Utilities.SystemProcesses;

/// <summary>
/// What a finished process left behind: its exit code and the text it wrote to its two streams.
/// </summary>
public class ProcessOutput
{
    public ProcessOutput(int exitCode, string standardOutput, string standardError)
    {
        ExitCode = exitCode;
        StandardOutput = standardOutput;
        StandardError = standardError;
    }

    public int ExitCode { get; }

    public string StandardOutput { get; }

    public string StandardError { get; }
}
