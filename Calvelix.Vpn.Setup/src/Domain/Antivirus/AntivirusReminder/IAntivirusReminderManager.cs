/*
 * Declares how an antivirus reminder is refreshed and updated, with a failure event that carries a
 * nullable date-time.
 */
using Calvelix.Domain.Functional;
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Antivirus.AntivirusReminder
{
    public interface IAntivirusReminderManager
    {
        event EventHandler<DateTime?> OnAntivirusReminderUpdateFailed;
        Task RefreshAntivirusReminder();
        Task<Option<AntivirusReminder>> UpdateAntivirusReminder(DateTime? reminderDateTime);
    }
}
