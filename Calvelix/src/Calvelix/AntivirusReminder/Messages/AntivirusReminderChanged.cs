/*
 * Message carrying the current antivirus reminder, wrapped in Option so that "no reminder" is a
 * value rather than null.
 */
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Utilities.Functional;

namespace Calvelix.AntivirusReminder.Messages;

public sealed class AntivirusReminderChanged
{
    public AntivirusReminderChanged(Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> antivirusReminder)
    {
        AntivirusReminder = antivirusReminder;
    }

    public Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> AntivirusReminder { get; }
}
