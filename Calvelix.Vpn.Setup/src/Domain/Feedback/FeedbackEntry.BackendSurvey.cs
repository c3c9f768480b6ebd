/*
 * Holds one feedback item: an identifier, a question, a delay in days, and a postpone-until date
 * that may be null.
 */
using System;

namespace Calvelix.Domain.Feedback
{
    public partial class FeedbackEntry
    {
        public FeedbackEntry(Guid id, string question, int delayInDays, DateTime? posponedUntil)
        {
            Id = id;
            Question = question;
            DelayInDays = delayInDays;
            PosponedUntil = posponedUntil;
        }

        public Guid Id { get; set; }

        public string Question { get; set; }
        
        public int DelayInDays { get; set; }

        public DateTime? PosponedUntil { get; set; }
    }
}
