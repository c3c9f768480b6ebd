/*
 * Immutable snapshot of a webcam access request given to listeners: the requesting app's path, its
 * command line, and whether the app is unknown.
 */
namespace Calvelix.AntivirusService.Features.WebcamProtection.Protectors.Models
{
    public class AccessRequest
    {
        public AccessRequest(string appPath, string commandLine, bool isAppUnknown)
        {
            AppPath = appPath;
            CommandLine = commandLine;
            IsAppUnknown = isAppUnknown;
        }

        public string AppPath { get; }
        public string CommandLine { get; }
        public bool IsAppUnknown { get; }
    }
}
