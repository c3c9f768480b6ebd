/*
 * Settings shared across the SDN code: the gRPC host, the per-call timeout, retry counts and
 * interval for the retry decorator, and the post-rotation delay for IpRotatorStatus.
 */
using System;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public class SdnOptions
    {
        public string Host { get; set; }
        public int GetStatusRetryCount { get; set; }
        public int FunctionRetryCount { get; set; }
        public TimeSpan RequestRetryInterval { get; set; }
        public TimeSpan ServerResponseTimeout { get; set; }
        public TimeSpan FeatureSelfHealDelay { get; set; }
        public TimeSpan IpRefreshAfterRotationDelay { get; set; }
    }
}
