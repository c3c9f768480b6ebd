/*
 * MediatR query for one dedicated IP record by Id; the result may be null.
 */
using MediatR;
using Calvelix.ServiceContracts.DedicatedIp.Models;

namespace Calvelix.Service.Features.DedicatedIp.Queries;

public record DedicatedDataByIdQuery : IRequest<DedicatedIpSensitiveData?>
{
  public required int Id { get; init; }
}
