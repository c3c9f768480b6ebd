/*
 * Command carrying one available domain's Url, host name and proxy flag; all three must be set
 * when it is created.
 */
using MediatR;

namespace Calvelix.Service.Features.RestrictedMode.Commands;

public record UpdateAvailableDomainCommand : IRequest
{
    public required string Url { get; init; }
    public required string HostName { get; init; }
    public required bool IsProxy { get; init; }
}
