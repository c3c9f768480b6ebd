/*
 * Starts the webcam activity detector when protection is turned on and stops it when protection is
 * turned off. It is driven only by WebcamProtectionStateChanged events received after the
 * constructor subscribes to the aggregator.
 */
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.WebcamProtection;
using Calvelix.AntivirusService.Features.WebcamProtection.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.ProcessManagers
{
    public class WebcamActivityMonitoringManager : IHandle<WebcamProtectionStateChanged>
    {
        private readonly IWebcamActivityDetector _detector;

        public WebcamActivityMonitoringManager(IWebcamActivityDetector detector, IEventAggregator eventAggregator)
        {
            _detector = detector;
            eventAggregator.Subscribe(this);
        }

        public Task HandleAsync(WebcamProtectionStateChanged message, CancellationToken cancellationToken)
        {
            // Every state message calls exactly one of Start or Stop, even when the state has not
            // changed.
            if (message.IsOn)
            {
                _detector.Start();

                return Task.CompletedTask;
            }

            _detector.Stop();

            return Task.CompletedTask;
        }
    }
}
