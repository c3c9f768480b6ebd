/*
 * Reads, sets or removes the antivirus reminder; each call returns the reminder wrapped in an
 * Option, which allows for there being no reminder.
 */
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.Antivirus.AntivirusReminder;

public interface IAntivirusReminderController
{
    Task<Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>> GetAntivirusReminder();

    Task<Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>> UpdateAntivirusReminder(DateTime reminderDateTime);

    Task<Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>> DeleteAntivirusReminder();
}
