/*
 * Reports an analytics event each time an unrecognised app asks for the webcam. Requests from
 * known apps are ignored.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.AntivirusService.Features.WebcamProtection.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.ProcessManagers
{
    public class WebcamProtectionAnalyticsManager : IHandle<WebcamAccessRequested>
    {
        private readonly IAnalyticsLogger _analyticsLogger;

        public WebcamProtectionAnalyticsManager(IAnalyticsLogger analyticsLogger, IEventAggregator eventAggregator)
        {
            _analyticsLogger = analyticsLogger;

            eventAggregator.Subscribe(this);
        }

        public Task HandleAsync(WebcamAccessRequested message, CancellationToken cancellationToken)
        {
            if (!message.IsAppUnknown)
            {
                return Task.CompletedTask;
            }

            // Only the part after the last path separator is logged under the CommandLine key, so
            // the directories are left out. For example, C:\Windows\System32\svchost.exe -k Camera
            // becomes svchost.exe -k Camera.
            var processType = Path.GetFileName(message.CommandLine);
            _analyticsLogger.Event("Av_WebcamProtection_UnknownAppRequestedWebcamAccess", new PropertyDictionary
            {
                { "CommandLine", processType },
            });

            return Task.CompletedTask;
        }
    }
}
