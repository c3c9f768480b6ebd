/*
 * Drives a badge for antivirus setup that ended because ACS is not supported. Each
 * AntivirusSetupFinished message sets the status to whether that was the reason, so any other
 * outcome clears it. Opening the antivirus main screen clears it too.
 */
using Caliburn.Micro;
using TelleRen.Common.Badge.Triggers;
using TelleRen.Scan.ViewModels;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Routing.Events;
using System.Threading;
using System.Threading.Tasks;

namespace TelleRen.Setup.BadgeTriggers
{
    public class AcsNotSupportedBadgeTrigger :
        BadgeTriggerBase,
        IHandle<AntivirusSetupFinished>,
        IHandle<ScreenOpened>
    {
        public Task HandleAsync(AntivirusSetupFinished message, CancellationToken cancellationToken)
        {
            var isAcsNotSupported = message.Reason == FailureReason.AcsNotSupported;

            UpdateStatusTo(isAcsNotSupported);

            return Task.CompletedTask;
        }

        public Task HandleAsync(ScreenOpened message, CancellationToken cancellationToken)
        {
            // Opening any other screen leaves the status unchanged.
            if (message.NewScreen is not AntivirusMainViewModel)
            {
                return Task.CompletedTask;
            }

            UpdateStatusTo(false);

            return Task.CompletedTask;
        }
    }
}
