/*
 * Read-only record pairing a reminder's Guid identifier with its date, both fixed at construction.
 */
using System;

namespace Calvelix.Domain.Antivirus.AntivirusReminder
{
    public class AntivirusReminder
    {
        public AntivirusReminder(Guid id, DateTime reminderDate)
        {
            Id = id;
            ReminderDate = reminderDate;
        }
        
        public Guid Id { get; }
        public DateTime ReminderDate { get; }
    }
}
