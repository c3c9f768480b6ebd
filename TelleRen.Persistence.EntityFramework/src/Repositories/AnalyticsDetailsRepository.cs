/*
 * Reads and writes the single analytics details row that SettingsRepositoryBase manages. Reads go
 * through GetSettings. The writer runs inside Execute: it takes the first stored row or a new
 * entity, sets the date, then adds or updates the entity depending on whether it already has a
 * key.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Common;
using TelleRen.Persistence.Contracts.Options;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class AnalyticsDetailsRepository(PersistenceOptions options)
    : SettingsRepositoryBase<AnalyticsDetails>(options), IAnalyticsDetailsRepository
{
    public async Task<AnalyticsDetails> GetAnalyticsDetails()
    {
        return await GetSettings();
    }

    public async Task<DateTime> GetProtectionHistoryItemCountSentAtDate()
    {
        // A date that was never saved comes back as DateTime.MinValue, so callers can compare it
        // without a null check and it sorts before any real send time.
        return (await GetSettings()).ProtectionHistoryItemCountSentAtDate ?? DateTime.MinValue;
    }

    public async Task SaveProtectionHistoryItemCountSentAtDate(DateTime date)
    {
        await Execute(async settings =>
        {
            var analyticsDetails = await settings.FirstOrDefaultAsync() ?? new AnalyticsDetails();

            analyticsDetails.ProtectionHistoryItemCountSentAtDate = date;

            if (analyticsDetails.Id == 0)
            {
                await settings.AddAsync(analyticsDetails);
            }
            else
            {
                settings.Update(analyticsDetails);
            }
        });
    }
}
