/*
 * Re-checks restriction mode on a repeating timer. Whenever a check returns true, it asks the
 * locations manager to raise its five location-changed events, one after another and each awaited.
 * Start arms the timer and then runs one immediate check. In the timer path, an exception from the
 * check or from any fire call stops the remaining calls and is printed to the console.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Concurrency;

namespace Calvelix.Domain.Resiliency
{
    public class RestrictedModeCheckScheduler : IRestrictedModeCheckScheduler
    {
        private readonly ILocationsManager locationManager;
        private readonly RestrictionModeManager restrictionModeManager;
        private readonly ITimer timer;

        public RestrictedModeCheckScheduler(RestrictionModeManager restrictionModeManager,
            ILocationsManager locationManager, ITimer timer)
        {
            this.restrictionModeManager = restrictionModeManager;
            this.locationManager = locationManager;
            this.timer = timer;
        }

        public async Task Start(TimeSpan scheduleInterval)
        {
            timer.Start(scheduleInterval, FireLocationsChanged, false);
            // The result of this first check is discarded, so no location events follow it. Any
            // exception here reaches Start's caller rather than the console handler.
            await restrictionModeManager.CheckRestrictionMode();
        }

        private async Task FireLocationsChanged()
        {
            try
            {
                if (await restrictionModeManager.CheckRestrictionMode())
                {
                    await FireGeneralLocations();
                }
            }
            catch (Exception e)
            {
                // The message is written in red, and the console colour is then reset so that
                // later output is unaffected.
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine($@"Failed to Fire location change event: {e.Message.ToString()}");
                Console.ResetColor();
            }
        }

        private async Task FireGeneralLocations()
        {
            await locationManager.FireGeneralLocationsChangedEvent();
            await locationManager.FireDoubleLocationsChangedEvent();
            await locationManager.FireStaticLocationsChangedEvent();
            await locationManager.FireObfuscatedLocationsChangedEvent();
            await locationManager.FireDedicatedIpdLocationsChangedEvent();
        }
    }
}
