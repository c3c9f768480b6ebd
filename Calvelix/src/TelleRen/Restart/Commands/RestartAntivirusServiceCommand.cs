/*
 * A MediatR request with no properties; its handler must return a CommandResult.
 */
using MediatR;
using Calvelix.Utilities.Common.Commands.Results;

namespace TelleRen.Restart.Commands;

public record RestartAntivirusServiceCommand : IRequest<CommandResult>
{
    public RestartAntivirusServiceCommand() {}
}
