/*
 * Declares refreshing and updating the antivirus reminder. The update returns an Option, and the
 * failure event carries a DateTime?, the same type as the update argument.
 */
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Antivirus.AntivirusReminder;

public interface IAntivirusReminderManager
{
    event EventHandler<DateTime?>? OnAntivirusReminderUpdateFailed;
    Task RefreshAntivirusReminder();
    Task<Option<AntivirusReminder>> UpdateAntivirusReminder(DateTime? reminderDateTime);
}
