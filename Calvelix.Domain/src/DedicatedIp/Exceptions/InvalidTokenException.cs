/*
 * Exception subclass with no members of its own; only its type distinguishes it.
 */
using System;

namespace Calvelix.Domain.DedicatedIp.Exceptions
{
    public class InvalidTokenException : Exception
    {
    }
}
