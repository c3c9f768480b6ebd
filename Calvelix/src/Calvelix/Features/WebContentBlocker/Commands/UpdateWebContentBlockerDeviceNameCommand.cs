using MediatR;

namespace Calvelix.Features.WebContentBlocker.Commands;

/// <summary>
/// Renames this device in the web content blocker.
/// </summary>
public record UpdateWebContentBlockerDeviceNameCommand : IRequest
{
    public required string DeviceName { get; init; }
}
