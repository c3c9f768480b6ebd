/*
 * Throttles reminder refreshes and turns controller failures into a log entry or an event.
 * RefreshAntivirusReminder calls the controller only when the check interval has passed since the
 * last successful check. UpdateAntivirusReminder sends an update for a date and a delete for null.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Errors;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.Antivirus.AntivirusReminder
{
    public class AntivirusReminderManager : IAntivirusReminderManager
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly TimeSpan _reminderCheckInterval;
        private readonly IAntivirusReminderController _antivirusReminderController;
        /// <summary>
        /// Starts at MinValue, so the first refresh always runs, and it is moved only after a fetch
        /// that did not throw, so a failed refresh is tried again on the next call.
        /// </summary>
        private DateTimeOffset _lastReminderCheckTime = DateTimeOffset.MinValue;

        public AntivirusReminderManager(IAntivirusReminderController antivirusReminderController, TimeSpan reminderCheckInterval)
        {
            _antivirusReminderController = antivirusReminderController;
            _reminderCheckInterval = reminderCheckInterval;
        }

        public event EventHandler<DateTime?>? OnAntivirusReminderUpdateFailed;

        public async Task RefreshAntivirusReminder()
        {
            try
            {
                // With a one-hour interval and a last check at 10:00 UTC, a call at 10:30 is
                // skipped and one at 11:01 fetches.
                if (_lastReminderCheckTime.Add(_reminderCheckInterval) < DateTimeOffset.UtcNow)
                {
                    await _antivirusReminderController.GetAntivirusReminder();
                    _lastReminderCheckTime = DateTimeOffset.UtcNow;
                }
            }
            catch (DomainException e)
            {
                // Only DomainException is caught; other exceptions reach the caller.
                _logger.Error(e,"Failed to refresh Antivirus reminder.");
            }
        }

        public async Task<Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>> UpdateAntivirusReminder(DateTime? reminderDateTime)
        {
            try
            {
                // A local date is converted to UTC before it is sent, and null means delete.
                return reminderDateTime.HasValue
                    ? await _antivirusReminderController.UpdateAntivirusReminder(reminderDateTime.Value.ToUniversalTime())
                    : await _antivirusReminderController.DeleteAntivirusReminder();
            }
            catch (DomainException)
            {
                // Subscribers get the requested value, null for a failed delete, while the caller
                // gets None, the same result a successful delete returns.
                OnAntivirusReminderUpdateFailed?.Invoke(this, reminderDateTime);
                return Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>.None;
            }
        }
    }
}
