/*
 * Exception whose Message property returns exactly the string passed to its constructor, stored in
 * a field of its own.
 */
using System;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public class SdnException : Exception
    {
        private readonly string _message;

        public SdnException(string message, params object[] additionalArgs) : base(message) => _message = message;

        public override string Message => _message;
    }
}
