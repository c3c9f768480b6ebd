using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.InternetAvailability.Options;
using Calvelix.Utilities.Network;

namespace Calvelix.AntivirusService.Features.InternetAvailability.Checkers;

/// <summary>
/// Contract of InternetAvailabilityChecker, as its callers use it.
/// </summary>
public interface IInternetAvailabilityChecker
{
    Task<bool> IsInternetAvailable();
}
