using Calvelix.Messaging;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

/// <summary>
/// Event occurring when web content blocker has been activated
/// </summary>
public record WebContentBlockerActivated : IEvent;
