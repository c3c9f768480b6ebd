/*
 * Parameterless MediatR request; all instances compare equal, since records use value equality.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record RemoveAppFolderCommand : IRequest;
