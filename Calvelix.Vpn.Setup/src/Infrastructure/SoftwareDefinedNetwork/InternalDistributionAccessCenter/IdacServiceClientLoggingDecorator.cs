/*
 * Wraps another IDAC client and passes each call and its result through unchanged, adding log
 * lines around them. It logs the target unit before a reroute and the reply status afterwards, or
 * an error when the reply is empty. After a status query it logs the status fields. It also relays
 * the inner client's feature-change event as its own.
 */
using NLog;
using Calvelix.Domain.Functional;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public class IdacServiceClientLoggingDecorator : IIdacServiceClient
    {
        private readonly IIdacServiceClient _innerClient;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public event EventHandler<string> OnSdnFeatureChanged;

        public IdacServiceClientLoggingDecorator(IIdacServiceClient innerClient)
        {
            _innerClient = innerClient;

            // Subscribing in the constructor lets handlers attached to the decorator receive the
            // inner client's events; the sender they get is the inner client, not the decorator.
            _innerClient.OnSdnFeatureChanged += InnerClientOnOnSdnFeatureChanged;
        }

        public async Task<Option<SdnStatus>> GetSdnStatus(CancellationToken cancellationToken)
        {
            var result = await _innerClient.GetSdnStatus(cancellationToken);
            LogStatus(result);

            return result;
        }

        public async Task<Option<ServerReply>> RerouteToSdnUnit(string sdnUnit,
            CancellationToken cancellationToken,
            SdnOptions sdnOptions = null)
        {
            Logger.Info("Will reroute to sdn unit: " + sdnUnit + "...");

            var result = await _innerClient.RerouteToSdnUnit(sdnUnit, cancellationToken, sdnOptions);
            LogReroutingResult(result, sdnUnit);

            return result;
        }

        private static void LogReroutingResult(Option<ServerReply> serverReply, string sdnUnit)
        {
            if (!serverReply.HasValue)
            {
                Logger.Error("Could not get rerouting status");
                return;
            }

            Logger.Info($"Rerouting to [{sdnUnit}] result: {serverReply.Value.Status}");
        }

        private static void LogStatus(Option<SdnStatus> status)
        {
            if (!status.HasValue)
            {
                Logger.Error($"Could not get SDN status");
                return;
            }

            // The three fields are read only after HasValue is confirmed, since an empty Option
            // carries no status.
            Logger.Info($"SDN status [{status.Value.StatusReplyStatus}]" +
                        $" for unit [{status.Value.CurrentEnabledUnit}]" +
                        $" for rotation [{status.Value.NextRotation}]");
        }

        private void InnerClientOnOnSdnFeatureChanged(object sender, string e)
        {
            // With no subscribers the event is dropped without error.
            OnSdnFeatureChanged?.Invoke(sender, e);
        }
    }
}
