/*
 * Reads the webcam protection setup status and runs its installation, both asynchronously.
 */
using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Setup
{
    public interface IWebcamProtectionSetupManager
    {
        Task<WebcamProtectionStatus> GetSetupStatus();
        Task Install();
    }
}
