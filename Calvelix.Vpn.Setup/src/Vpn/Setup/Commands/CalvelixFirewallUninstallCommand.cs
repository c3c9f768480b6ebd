/*
 * Empty MediatR request with no payload; Send dispatches it to its handler and returns no result.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record CalvelixFirewallUninstallCommand : IRequest;
