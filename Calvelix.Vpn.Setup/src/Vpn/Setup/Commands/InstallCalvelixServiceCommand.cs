/*
 * A MediatR request with no fields and no response value.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record InstallCalvelixServiceCommand : IRequest;
