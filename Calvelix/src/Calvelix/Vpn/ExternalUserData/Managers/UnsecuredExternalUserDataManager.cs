/*
 * Handles ExternalUserDataChanged messages and stores only the unsecured ones. It copies the
 * message's location and provider fields into a record, stamps the record with the current UTC
 * time and upserts it through the repository. Secured messages are ignored.
 */
using Caliburn.Micro;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.Utilities.Timing;

namespace Calvelix.VPN.ExternalUserData.Managers;

public class UnsecuredExternalUserDataManager(IUnsecuredExternalUserDataRepository unsecuredExternalUserDataRepository, ITimeProvider timeProvider) : IHandle<ExternalUserDataChanged>
{
    private readonly IUnsecuredExternalUserDataRepository _unsecuredExternalUserDataRepository = unsecuredExternalUserDataRepository;
    private readonly ITimeProvider _timeProvider = timeProvider;

    public async Task HandleAsync(ExternalUserDataChanged message, CancellationToken cancellationToken)
    {
        // Messages flagged as secured never reach the repository, so the stored data only changes
        // from unsecured reports.
        if (message.Secured)
        {
            return;
        }

        await _unsecuredExternalUserDataRepository.UpsertUnsecuredExternalUserData(new()
        {
            City = message.City,
            CountryCode = message.CountryCode,
            Country = message.Country,
            IsRestricted = message.IsRestricted,
            Region = message.Region,
            Isp = message.Isp,
            LastUpdateDate = _timeProvider.NowUtc()
        });
    }
}
