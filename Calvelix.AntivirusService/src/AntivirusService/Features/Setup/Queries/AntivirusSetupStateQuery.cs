/*
 * Parameterless MediatR request; sending it yields an EngineSetupState from its registered
 * handler.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Setup.Models;

namespace Calvelix.AntivirusService.Features.Setup.Queries;

public record AntivirusSetupStateQuery : IRequest<EngineSetupState>;
