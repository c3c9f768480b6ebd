using MediatR;

namespace Calvelix.Features.WebContentBlocker.Commands;

/// <summary>
/// Restarts the web content blocker.
/// </summary>
public record RestartWebContentBlockerCommand : IRequest;
