/*
 * Answers subscription questions from the expiration date kept in the antivirus settings
 * repository, measured against the time provider's UTC clock. Each method reads the repository
 * again, so results follow the stored date with no caching.
 */
using TelleRen.Core.Contracts.Subscription;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.Utilities.Timing;
using Time = Calvelix.Utilities.Time;

namespace Calvelix.AntivirusService.Features.Subscription.Providers;

public class AntivirusSubscriptionExpirationInfoProvider : IAntivirusSubscriptionExpirationInfoProvider, ISubscriptionExpirationProvider
{
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;
    private readonly ITimeProvider _timeProvider;

    public AntivirusSubscriptionExpirationInfoProvider(
        IAntivirusSettingsRepository antivirusSettingsRepository,
        ITimeProvider timeProvider)
    {
        _antivirusSettingsRepository = antivirusSettingsRepository;
        _timeProvider = timeProvider;
    }

    public async Task<bool> IsSet()
    {
        var expirationDate = await _antivirusSettingsRepository.GetAntivirusSubscriptionExpirationDate();
        return expirationDate.HasValue;
    }

    public async Task<bool> IsExpired()
    {
        var expirationDate = await _antivirusSettingsRepository.GetAntivirusSubscriptionExpirationDate();
        if (!expirationDate.HasValue)
        {
            // A missing date counts as expired. Callers tell this apart from a lapsed subscription
            // by GetExpirationDate returning null.
            return true;
        }

        // The comparison is strict: a date equal to the current UTC time is not yet expired.
        return expirationDate < _timeProvider.NowUtc();
    }

    public async Task<DateTime?> GetExpirationDate()
    {
        return await _antivirusSettingsRepository.GetAntivirusSubscriptionExpirationDate();
    }

    public async Task<uint> GetDaysUntilExpiration()
    {
        var expirationDate = await _antivirusSettingsRepository.GetAntivirusSubscriptionExpirationDate();
        // The nullable date is passed as read, null included, to Time.GetDaysToDate.
        return Time.GetDaysToDate(_timeProvider, expirationDate);
    }
}
