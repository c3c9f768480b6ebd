using MediatR;

namespace Calvelix.Features.WebContentBlocker.Commands;

/// <summary>
/// Fetches the web content blocker's settings again.
/// </summary>
public record SyncWebContentBlockerSettingCommand : IRequest;
