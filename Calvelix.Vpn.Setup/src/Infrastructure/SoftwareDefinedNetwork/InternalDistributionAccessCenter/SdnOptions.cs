/*
 * Holds the fixed settings for reaching the SDN service: the host, retry counts and several time
 * intervals, all set once through the constructor and read-only afterwards.
 */
using System;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public class SdnOptions
    {
        /// <summary>
        /// Values are stored as given with no checks, so a null host or a negative count or
        /// interval passes through.
        /// </summary>
        public SdnOptions(string host,
            int getStatusRetryCount,
            int functionRetryCount,
            TimeSpan requestRetryInterval,
            TimeSpan serverResponseTimeout,
            TimeSpan featureSelfHealDelay,
            TimeSpan ipRefreshAfterRotationDelay)
        {
            Host = host;
            GetStatusRetryCount = getStatusRetryCount;
            FunctionRetryCount = functionRetryCount;
            RequestRetryInterval = requestRetryInterval;
            ServerResponseTimeout = serverResponseTimeout;
            FeatureSelfHealDelay = featureSelfHealDelay;
            IpRefreshAfterRotationDelay = ipRefreshAfterRotationDelay;
        }

        /// <summary>
        /// IdacServiceClientFactory uses this as the target of every gRPC channel it creates.
        /// </summary>
        public string Host { get; }

        public int GetStatusRetryCount { get; }

        public int FunctionRetryCount { get; }

        public TimeSpan RequestRetryInterval { get; }

        public TimeSpan ServerResponseTimeout { get; }

        public TimeSpan FeatureSelfHealDelay { get; }

        public TimeSpan IpRefreshAfterRotationDelay { get; }
    }
}
