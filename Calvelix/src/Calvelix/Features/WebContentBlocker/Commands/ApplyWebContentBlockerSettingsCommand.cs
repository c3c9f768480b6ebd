using MediatR;
using Calvelix.Features.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Commands;

/// <summary>
/// Applies protected settings, confirmed with the two-step code.
/// </summary>
public record ApplyWebContentBlockerSettingsCommand : IRequest
{
    public required WebContentBlockerSettings Settings { get; init; }
    public required string Code { get; init; }
}
