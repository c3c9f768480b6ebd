/*
 * Turns an SDN feature on for a location and keeps it on with a self-heal timer. StartSdnFeature
 * first tries to switch the feature on; when that returns true, the timer is started with the
 * configured delay and SelfHealSdn as its callback, which turns the feature on again whenever it
 * is found off. With no feature, the default SDN unit is probed through the idac client instead,
 * and the self-heal callback stops the timer once a reroute reply counts as success. The caller's
 * cancellation token is checked on entry to both the start and the self-heal paths, so a
 * superseded run does no further work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Locations;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork
{
    public class SdnFeatureRunner : ISdnFeatureRunner
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly ITimer sdnFeatureSelfHealTimer;
        private readonly SdnOptions sdnOptions;
        private readonly IIdacServiceClient idacServiceClient;

        public SdnFeatureRunner(ITimer sdnFeatureSelfHealTimer, IIdacServiceClient client, SdnOptions options)
        {
            this.sdnFeatureSelfHealTimer = sdnFeatureSelfHealTimer;
            idacServiceClient = client;
            sdnOptions = options;
        }

        /// <summary>
        /// The true branch covers a successful turn-on, an exception during turn-on, and an unready
        /// default unit; each of these starts the timer.
        /// </summary>
        public async Task StartSdnFeature(ISdnFeature sdnFeature, Location location, CancellationToken cancellationToken)
        {
            if (await TurnOnSdnFeature(sdnFeature, location, cancellationToken))
            {
                Logger.Info("Sdn feature started, starting self heal timer");
                Task SelfHeal() => SelfHealSdn(sdnFeature, location, cancellationToken);
                sdnFeatureSelfHealTimer.Start(sdnOptions.FeatureSelfHealDelay, SelfHeal, true);
            }
            else
            {
                Logger.Info("Failed to start sdn feature");
            }
        }

        public void StopSdnFeature()
        {
            Logger.Info("StopSdnFeature called");
            sdnFeatureSelfHealTimer.Stop();
        }

        private async Task<bool> TurnOnSdnFeature(ISdnFeature sdnFeature, Location location, CancellationToken cancellationToken)
        {
            // A token already cancelled means the manager has made a newer choice, so nothing is
            // started and no timer runs.
            if (cancellationToken.IsCancellationRequested) return false;
            try
            {
                if (sdnFeature != null)
                {
                    Logger.Info("Turning on sdn feature");
                    await sdnFeature.TurnOn(location, cancellationToken);
                    return true;
                }

                Logger.Info("No sdn feature chosen, rerouting to default sdn unit");
                // The shared timer is stopped before probing the default unit, so a callback for
                // an earlier feature no longer runs.
                sdnFeatureSelfHealTimer.Stop();
                // Inverted: a ready connection returns false and needs no self-heal, while an
                // unready one returns true so the timer is started to retry the probe.
                return !await IsConnectionReady(cancellationToken);
            }
            catch (Exception e)
            {
                // An exception after cancellation counts as a stop; any other failure returns true
                // so the timer is started and retries the turn-on later.
                if (cancellationToken.IsCancellationRequested) return false;
                Logger.Error("Unable to start SDN features; reason: " + e.Message + "; self heal will retry");
                return true;
            }
        }

        /// <summary>
        /// Timer callback: with a feature, it asks whether the feature is enabled for the location
        /// and turns it on only if not; with none, it probes the default unit and stops the timer
        /// once ready. Every exception inside is logged and swallowed, so the callback does not
        /// throw back into the timer.
        /// </summary>
        private async Task SelfHealSdn(ISdnFeature sdnFeature, Location location, CancellationToken cancellationToken)
        {
            try
            {
                if (cancellationToken.IsCancellationRequested) return;
                if (sdnFeature != null)
                {
                    var isFeatureEnabled = await sdnFeature.IsEnabled(location, cancellationToken);
                    if (!isFeatureEnabled)
                    {
                        Logger.Info("Will turn on sdn feature");
                        await sdnFeature.TurnOn(location, cancellationToken);
                    }
                    else
                    {
                        Logger.Info("Feature is turned on, nothing to self heal");
                    }
                }
                else
                {
                    Logger.Info("SDN Feature is null trying to StopSdnFeature");
                    if (await IsConnectionReady(cancellationToken))
                    {
                        Logger.Info("Connection is ready, come back to sdn");
                        sdnFeatureSelfHealTimer.Stop();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed to turn on SDN feature; exception: " + e.Message);
            }
        }

        /// <summary>
        /// Ready only when a reply came back and its status is Success or NotModified; an empty
        /// Option, meaning no reply, counts as not ready.
        /// </summary>
        private async Task<bool> IsConnectionReady(CancellationToken token)
        {
            Logger.Info("Checking connection to sdn server");
            var sdnStatus = await idacServiceClient.RerouteToSdnUnit(string.Empty, token, null);
            if (sdnStatus.HasValue && sdnStatus.Value.IsSuccess)
            {
                return true;
            }

            Logger.Info("Failed to connect to sdn server");
            return false;
        }
    }
}
