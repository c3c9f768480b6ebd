/*
 * Records an analytics event for each finished engine setup and, when the run carried an
 * exception, also logs that exception as an analytics error. The constructor subscribes the
 * instance to SetupFinished through the event aggregator. HandleAsync runs the event logging
 * before the exception logging, both synchronously, and returns a completed task. A count of
 * failed runs lives in the instance, so it builds up across messages for as long as this object
 * lives.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Setup;
using Calvelix.AntivirusService.Features.Setup.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.Setup.Managers
{
    public class SetupAnalyticsManager : IHandle<SetupFinished>
    {
        private readonly IAnalyticsLogger             _analyticsLogger;
        private readonly IInstallationResultParser    _installationResultParser;

        /// <summary>
        /// Counts the failed SetupFinished messages seen by this instance; the code only increments
        /// it and reads it when a run succeeds.
        /// </summary>
        private int _totalRetriesUntilSuccessfulSetup = 0;

        public SetupAnalyticsManager(
            IAnalyticsLogger analyticsLogger,
            IInstallationResultParser installationResultParser,
            IEventAggregator eventAggregator)
        {
            _analyticsLogger = analyticsLogger;
            _installationResultParser = installationResultParser;

            eventAggregator.Subscribe(this);
        }

        public Task HandleAsync(SetupFinished message, CancellationToken cancellationToken)
        {
            HandeSetupFinished(message);
            HandeSetupException(message.Exception);

            return Task.CompletedTask;
        }

        private void HandeSetupFinished(SetupFinished message)
        {
            if (!message.WasSuccess)
            {
                Interlocked.Increment(ref _totalRetriesUntilSuccessfulSetup);
            }

            // Example: two failed runs followed by a success send RetriesUntilSuccess as empty,
            // then empty, then "2"; a failed run always sends an empty string.
            var retriesUntilSuccess = message.WasSuccess
                ? _totalRetriesUntilSuccessfulSetup.ToString(CultureInfo.InvariantCulture)
                : string.Empty;

            _analyticsLogger.Event(
                "Av_Engine_InstallationFinished", new PropertyDictionary
                {
                    {"SetupReason", message.SetupReason.ToString()},
                    {"ResultCode", ((int)message.Result).ToString(CultureInfo.InvariantCulture)},
                    {"RetriesUntilSuccess", retriesUntilSuccess},
                    {"ResultMessage", _installationResultParser.Parse(message.Result)},
                });
        }

        private void HandeSetupException(System.Exception exception)
        {
            if (exception != null)
            {
                _analyticsLogger.Error(exception);
            }
        }
    }
}
