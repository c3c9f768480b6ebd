/*
 * Callbacks for a file scan: a file name when it starts, free text, malicious-file details, and
 * completion with a file count.
 */
using Calvelix.AntivirusLibrary.AntivirusContracts.FileScanner;

namespace Calvelix.AntivirusService.Hubs.Interfaces
{
    public interface IFileScannerHub
    {
        void OnInformationReceived(string text);
        void OnMaliciousFileFound(MaliciousFileInformation information);
        void OnFileScanComplete(int numberOfFiles);
        void OnFileScanStarted(string fileName);
    }
}
