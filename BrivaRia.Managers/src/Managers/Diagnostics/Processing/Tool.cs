/*
 * Holds a command, its arguments and a header, and prints the header and the command output on
 * separate lines. Output is write-only; until it is set, the output part prints empty.
 */
namespace BrivaRia.Managers.Diagnostics.Processing;

public class Tool
{
    private readonly string _header;
    private string _output = null!;

    public Tool(string command, string arguments, string header)
    {
        Command = command;
        Arguments = arguments;
        _header = header;
    }

    public string Command { get; }

    public string Arguments { get; }

    public string Output
    {
        set => _output = value;
    }

    public override string ToString()
    {
        return $"{_header}\n{_output}";
    }
}
