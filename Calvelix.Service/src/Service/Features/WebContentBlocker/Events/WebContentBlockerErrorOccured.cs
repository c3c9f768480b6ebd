/*
 * Event pairing an error message with a settings object; both are required, so neither can be left
 * unset at construction.
 */
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record WebContentBlockerErrorOccured : IEvent
{
    public required string ErrorMessage { get; init; }
    public required WebContentBlockerSettings Settings { get; init; }
}
