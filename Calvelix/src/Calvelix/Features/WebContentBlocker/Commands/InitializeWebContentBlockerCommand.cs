using MediatR;
using Calvelix.Features.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Commands;

/// <summary>
/// Sets the web content blocker up with its first settings.
/// </summary>
public record InitializeWebContentBlockerCommand : IRequest
{
    public required WebContentBlockerSettings Settings { get; init; }
}
