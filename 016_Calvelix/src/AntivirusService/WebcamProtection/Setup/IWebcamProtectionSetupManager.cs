using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.Models.WebcamProtection;

namespace Calvelix.AntivirusService.WebcamProtection.Setup
{
    public interface IWebcamProtectionSetupManager
    {
        Task<WebcamProtectionStatus> GetSetupStatus();
        Task Install();
    }
}
