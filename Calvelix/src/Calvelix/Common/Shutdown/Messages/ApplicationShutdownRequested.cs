/*
 * Declares a shutdown request record whose ShutdownReason is required, so it must be set when
 * constructing it.
 */
using Calvelix.Common.Shutdown.Models;

namespace Calvelix.Common.Shutdown.Messages;

public record ApplicationShutdownRequested
{
    public required ShutdownReason Reason { get; init; }
}
