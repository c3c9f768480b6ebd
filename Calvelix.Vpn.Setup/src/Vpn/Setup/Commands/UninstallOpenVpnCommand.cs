/*
 * Data-free MediatR request; any two instances are equal under record equality.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record UninstallOpenVpnCommand : IRequest;
