/*
 * Exception tagged with a DomainExceptionTypes value and extra arguments, with a message built
 * from both. The typed constructors format that message and may wrap an inner exception. The
 * parameterless constructor sets NotSpecified with an empty argument array and keeps the base
 * message.
 */
using System;
using System.Runtime.Serialization;

namespace Calvelix.Domain.Errors
{
    [Serializable]
    public class DomainException : Exception
    {
        public DomainException()
        {
            DomainType = DomainExceptionTypes.NotSpecified;
            AdditionalArgs = Array.Empty<object>();
        }

        public DomainException(DomainExceptionTypes domainType, params object[] additionalArgs)
            : base(FormatMessage(domainType, additionalArgs))
        {
            DomainType = domainType;
            AdditionalArgs = additionalArgs;
        }

        public DomainException(DomainExceptionTypes domainType, Exception innerException, params object[] additionalArgs)
            : base(FormatMessage(domainType, additionalArgs), innerException)
        {
            DomainType = domainType;
            AdditionalArgs = additionalArgs;
        }

        protected DomainException(SerializationInfo serializationInfo, StreamingContext streamingContext)
        {
        }

        public DomainExceptionTypes DomainType { get; }

        public object[] AdditionalArgs { get; }

        /// <summary>
        /// For example, NoCurrentUser with arguments 3 and "a" gives "NoCurrentUser: 3, a"; with no
        /// arguments the message is just "NoCurrentUser".
        /// </summary>
        private static string FormatMessage(DomainExceptionTypes domainType, params object[] additionalArgs)
        {
            return additionalArgs.Length > 0
                ? $"{domainType}: {string.Join(", ", additionalArgs)}"
                : domainType.ToString();
        }
    }
}
