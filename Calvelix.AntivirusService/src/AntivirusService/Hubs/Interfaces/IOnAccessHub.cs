/*
 * Callbacks for on-access scanning: a file being scanned, and a malicious file found with its
 * details.
 */
using Calvelix.AntivirusLibrary.AntivirusContracts.OnAccess;

namespace Calvelix.AntivirusService.Hubs.Interfaces
{
    public interface IOnAccessHub
    {
        void OnMaliciousFileFound(OnAccessMaliciousFileInfo fileInfo);
        void OnFileBeingScanned(string fileName);
    }
}
