/*
 * Asynchronous reminder contract where get, update and delete each return an Option of the domain
 * AntivirusReminder. The type is fully qualified because, inside this namespace, the bare name
 * AntivirusReminder would resolve to the namespace segment.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Functional;

namespace Calvelix.Infrastructure.Antivirus.AntivirusReminder
{
    public interface IAntivirusReminderController
    {
        Task<Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>> GetAntivirusReminder();

        Task<Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>> UpdateAntivirusReminder(DateTime reminderDateTime);

        Task<Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>> DeleteAntivirusReminder();
    }
}
