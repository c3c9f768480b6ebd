/*
 * Handles the firewall uninstall command by awaiting the injected uninstaller's removal call; the
 * request's contents and the cancellation token are not used.
 */
using MediatR;
using Calvelix.Firewall.Uninstaller;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class CalvelixFirewallUninstallCommandHandler(IFirewallUninstaller firewallUninstaller)
    : IRequestHandler<CalvelixFirewallUninstallCommand>
{
    public async Task Handle(CalvelixFirewallUninstallCommand request, CancellationToken cancellationToken)
    {
        await firewallUninstaller.RemoveCalvelixFirewall();
    }
}
