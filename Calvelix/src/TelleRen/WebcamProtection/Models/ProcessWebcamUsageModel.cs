/*
 * Immutable record pairing a process id with the app name and executable path, all fixed at
 * construction.
 */
namespace TelleRen.WebcamProtection.Models
{
    public class ProcessWebcamUsageModel
    {
        public ProcessWebcamUsageModel(int processId, string appName, string appPath)
        {
            ProcessId = processId;
            AppName = appName;
            AppPath = appPath;
        }

        public int ProcessId { get; }
        public string AppName { get; }
        public string AppPath { get; }
    }
}
