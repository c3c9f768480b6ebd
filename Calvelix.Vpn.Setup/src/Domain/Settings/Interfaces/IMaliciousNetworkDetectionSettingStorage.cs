/*
 * Declares storage for the antivirus reminder: a change event, a permanent opt-out, and an async
 * read of the stored reminder.
 */
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Settings;
using System.Threading.Tasks;
using EventArgs = Calvelix.Domain.Settings.Events.EventArguments;

namespace Calvelix.Domain.Settings.Interfaces
{
    public interface IMaliciousNetworkDetectionSettingStorage
    {
        event EventArgs.AntivirusReminderChangeEventHandler AntivirusReminderChange;

        Task OptOfRemindersAntivirusForever(AntivirusReminder reminder);

        /// <summary>
        /// The result is an Option, so a missing reminder is expressed without null.
        /// </summary>
        Task<Option<AntivirusReminder>> GetAntivirusReminder();
    }
}
