/*
 * Message-only exception used when the target service is not running.
 */
using System;

namespace Calvelix.Infrastructure.Common.ServiceCommunication.Exceptions;

public class ServiceMissingException : Exception
{
    public ServiceMissingException(string message)
        : base(message)
    {
    }
}
