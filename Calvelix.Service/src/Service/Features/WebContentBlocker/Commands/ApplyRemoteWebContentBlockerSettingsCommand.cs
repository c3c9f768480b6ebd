using MediatR;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Commands;

/// <summary>
/// Command for applying remote web content blocker settings.
/// </summary>
public record ApplyRemoteWebContentBlockerSettingsCommand : IWebContentBlockerFeatureCommand, IRequest
{
    /// <summary>
    /// Web content blocker settings.
    /// </summary>
    public required WebContentBlockerSettings Settings { get; init; }
}
