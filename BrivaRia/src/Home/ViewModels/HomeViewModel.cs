/*
 * Home screen actions. Collecting diagnostics and resetting settings only publish messages on the
 * UI thread so that their dialogs open. A network reset does its work here first and then asks for
 * the restart-recommended dialog.
 */
using System.Threading.Tasks;
using Autofac;
using Caliburn.Micro;
using BrivaRia.Diagnostics.Messages;
using BrivaRia.Home.Messages;
using BrivaRia;
using BrivaRia.Exceptions;
using Calvelix.Firewall.Uninstaller;

namespace BrivaRia.Home.ViewModels;

public class HomeViewModel(IEventAggregator eventAggregator, 
    IFirewallUninstaller firewallUninstaller, 
    IDiagnosticsManager diagnosticsManager) : AppScreen
{
    private bool _showSuccessAnimation;

    public bool ShowSuccessAnimation
    {
        get
        {
            return _showSuccessAnimation;
        }
        set
        {
            Set(ref _showSuccessAnimation, value);
        }
    }

    public async Task CollectDiagnostics()
    {
        await eventAggregator.PublishOnUIThreadAsync(new ShowDiagnosticsMessage());
    }

    public async Task ResetSettings()
    {
        await eventAggregator.PublishOnUIThreadAsync(new ShowResetWarningModalMessage());
    }

    public async Task ResetNetwork()
    {
        // Runs synchronously before the firewall removal. If either step throws, the restart
        // message is not published and the exception reaches the caller.
        diagnosticsManager.ResetNetwork();

        await firewallUninstaller.RemoveCalvelixFirewall();
        await eventAggregator.PublishOnUIThreadAsync(new ShowNetworkResetRestartRecommendedMessage());
    }
}
