/*
 * Carries a new device name for the web content blocker as a MediatR request.
 */
using MediatR;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Commands;

public record UpdateWebContentBlockerDeviceNameCommand : IRequest
{
  public required string DeviceName { get; init; }
}
