/*
 * MediatR request with no result that carries the web content blocker settings to save; Settings
 * must be set.
 */
using MediatR;
using Calvelix.Features.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Commands;

public record SaveWebContentBlockerSettingsCommand : IRequest
{
    public required WebContentBlockerSettings Settings { get; init; }
}
