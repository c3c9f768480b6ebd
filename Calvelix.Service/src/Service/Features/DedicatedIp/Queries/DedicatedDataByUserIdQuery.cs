/*
 * MediatR query looking up a dedicated IP record by UserId; the result may be null.
 */
using MediatR;
using Calvelix.ServiceContracts.DedicatedIp.Models;

namespace Calvelix.Service.Features.DedicatedIp.Queries;

public record DedicatedDataByUserIdQuery : IRequest<DedicatedIpSensitiveData?>
{
  public required string UserId { get; init; }
}
