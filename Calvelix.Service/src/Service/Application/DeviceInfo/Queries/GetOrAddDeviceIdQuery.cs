/*
 * Mediator request whose DeviceIdToAdd, when null or empty, means fetch-or-generate.
 */
using MediatR;

namespace Calvelix.Service.Application.DeviceInfo.Queries;

public record GetOrAddDeviceIdQuery : IRequest<string?>
{
    public required string? DeviceIdToAdd { get; init; }
}
