/*
 * Request with no parameters, sent through MediatR, whose handler replies with a list of strings
 * of denied addresses.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.NetProtection.Queries;

public record DeniedAddressQuery : IRequest<List<string>>;
