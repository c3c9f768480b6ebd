/*
 * Marks an SDN reply that arrived but was not successful, so the retry decorator's predicate
 * treats it as retryable.
 */
using System;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public class SdnException : Exception
    {
        public SdnException(string message, params object[] additionalArgs) : base(message)
        {
            Message = message;
        }

        public override string Message { get; }
    }
}
