/*
 * Holds a process's id, executable path and command line, all set once in the constructor and
 * read-only afterwards.
 */
namespace Calvelix.Utilities.SystemProcesses;

public class ProcessDetails
{
    public ProcessDetails(int id, string path, string commandLine)
    {
        Id = id;
        Path = path;
        CommandLine = commandLine;
    }

    public int Id { get; }
    public string Path { get; }
    public string CommandLine { get; }
}
