/*
 * Immutable record of a process's id, executable path and command line; the path and command line
 * can be null.
 */
namespace Calvelix.Utilities.SystemProcesses
{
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
}
