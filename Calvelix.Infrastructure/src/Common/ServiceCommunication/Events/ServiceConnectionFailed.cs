/*
 * Event record pairing a failed service connection's exception with its connection state.
 */
using System;
using Calvelix.Utilities.ServiceState;

namespace Calvelix.Infrastructure.Common.ServiceCommunication.Events
{
    public record ServiceConnectionFailed
    {
        public required Exception Exception { get; init; }
        public required ServiceConnectionState ConnectionState { get; init; }
    }
}
