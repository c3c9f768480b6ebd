/*
 * Reads, enables and disables the webcam protection feature.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.WebcamProtection.Feature
{
    public interface IWebcamProtectionFeatureManager
    {
        Task<bool> IsFeatureEnabled();

        Task EnableFeature();

        Task DisableFeature();
    }
}
