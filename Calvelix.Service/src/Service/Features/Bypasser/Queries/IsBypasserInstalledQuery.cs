/*
 * Parameterless MediatR request whose handler reports whether the bypasser is installed.
 */
using MediatR;

namespace Calvelix.Service.Features.Bypasser.Queries;

public record IsBypasserInstalledQuery() : IRequest<bool>;
