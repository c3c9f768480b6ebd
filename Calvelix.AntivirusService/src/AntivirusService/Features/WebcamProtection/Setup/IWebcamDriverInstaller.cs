/*
 * Installs the webcam protection driver asynchronously and returns a bool outcome.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Setup
{
    public interface IWebcamDriverInstaller
    {
        Task<bool> Install();
    }
}
