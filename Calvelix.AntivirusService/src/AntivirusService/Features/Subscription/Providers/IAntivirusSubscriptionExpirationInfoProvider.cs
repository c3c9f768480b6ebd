using TelleRen.Core.Contracts.Subscription;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.Utilities.Timing;
using Time = Calvelix.Utilities.Time;

namespace Calvelix.AntivirusService.Features.Subscription.Providers;

/// <summary>
/// Contract of AntivirusSubscriptionExpirationInfoProvider, as its callers use it.
/// </summary>
public interface IAntivirusSubscriptionExpirationInfoProvider
{
    Task<bool> IsSet();
    Task<bool> IsExpired();
    Task<DateTime?> GetExpirationDate();
    Task<uint> GetDaysUntilExpiration();
}
