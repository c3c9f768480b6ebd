/*
 * MediatR request that deletes the dedicated IP record with the given Id and returns nothing.
 */
using MediatR;

namespace Calvelix.Service.Features.DedicatedIp.Commands;

public record DeleteDedicatedIpDataCommand : IRequest
{
  public required int Id { get; init; }
}
