/*
 * Starts the webcam driver log listener once the service has started, but only if the webcam
 * driver is installed at that moment.
 */
using System.Threading;
using System.Threading.Tasks;
using TelleRen.DeviceCommunication.Webcam.Setup;
using Calvelix.AntivirusService.Features.WebcamProtection.Logging;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.ProcessManagers
{
    public class WebcamProtectionLoggingManager : IHandle<ServiceStarted>
    {
        private readonly IWebcamProtectionDriverLogListener _driverLogListener;
        private readonly IWebcamDriverSetup _webcamDriverSetup;

        public WebcamProtectionLoggingManager(
            IWebcamProtectionDriverLogListener driverLogListener,
            IWebcamDriverSetup webcamDriverSetup,
            IEventAggregator eventAggregator)
        {
            _driverLogListener = driverLogListener;
            _webcamDriverSetup = webcamDriverSetup;

            eventAggregator.Subscribe(this);
        }

        public Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
        {
            // The check runs only on ServiceStarted, so a driver installed later does not start
            // the listener through this class.
            var isDriverInstalled = _webcamDriverSetup.IsInstalled();
            if (!isDriverInstalled)
            {
                return Task.CompletedTask;
            }

            // The listener's result is not checked, and the handler completes synchronously either
            // way.
            _driverLogListener.TryStart();

            return Task.CompletedTask;
        }
    }
}
