/*
 * Starts periodic restriction-mode checks: a timer calls CheckRestrictionMode at every interval,
 * after which a single app-start check runs with the given network flag. The timer callback does
 * not await the check and returns a completed task at once, so a slow check does not hold up the
 * callback.
 */
using Calvelix.Domain.Concurrency;

namespace Calvelix.Domain.Resiliency
{
    public class RestrictedModeCheckScheduler : IRestrictedModeCheckScheduler
    {
        private readonly IRestrictionModeManager _restrictionModeManager;
        private readonly ITimerObsolete _timer;

        public RestrictedModeCheckScheduler(IRestrictionModeManager restrictionModeManager, ITimerObsolete timer)
        {
            _restrictionModeManager = restrictionModeManager;
            _timer = timer;
        }

        public async Task Start(TimeSpan scheduleInterval, bool isNetworkAvailable)
        {
            _timer.Start(scheduleInterval, () =>
            {
                _restrictionModeManager.CheckRestrictionMode();
                return Task.CompletedTask;
            }, false);

            await _restrictionModeManager.CheckRestrictionModeOnAppStart(isNetworkAvailable);
        }
    }
}
