/*
 * MediatR request with no payload; handler completion ends the awaited Send.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record UninstallVpnServicesCommand : IRequest;
