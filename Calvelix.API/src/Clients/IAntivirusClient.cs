using Calvelix.API.Models;
using Calvelix.Utilities.Functional;

namespace Calvelix.API.Clients;

/// <summary>
/// Reports antivirus scans and manages the scan reminder. The reminder calls answer with an Option,
/// which may hold no reminder.
/// </summary>
public interface IAntivirusClient
{
    Task PostLatestScanInformation(string userId, string deviceId, bool hasAnyThreats, DateTime scanDate,
        CancellationToken cancellationToken = default);

    Task<Option<AntivirusReminder>> GetAntivirusReminder(CancellationToken cancellationToken = default);

    Task<Option<AntivirusReminder>> PostAntivirusReminder(DateTime reminderDate,
        CancellationToken cancellationToken = default);

    Task<Option<AntivirusReminder>> UpdateAntivirusReminder(Guid reminderId, DateTime? reminderDate,
        CancellationToken cancellationToken = default);

    Task DeleteAntivirusReminder(CancellationToken cancellationToken = default);
}
