/*
 * Exposes an optional antivirus reminder and an asynchronous initialization step for observers.
 */
using Calvelix.Utilities.Functional;

namespace Calvelix.AntivirusReminder.Observers;

public interface IAntivirusReminderObserver
{
    Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> AntivirusReminder { get; }
    Task Initialize();
}
