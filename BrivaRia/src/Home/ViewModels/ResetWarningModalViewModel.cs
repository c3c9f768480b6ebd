/*
 * Runs a full settings reset from the warning modal and reports the outcome through the event
 * aggregator. On success the modal closes and home is shown with its success animation. A
 * DiagnosticsException closes the modal, shows home without the animation and then publishes the
 * failure text. Any other exception is logged and rethrown, no message is published and the modal
 * stays open.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autofac;
using Caliburn.Micro;
using NLog;
using BrivaRia.Home.Messages;
using BrivaRia;
using BrivaRia.Exceptions;
using Calvelix.Firewall.Uninstaller;

namespace BrivaRia.Home.ViewModels;

public class ResetWarningModalViewModel(
    IEventAggregator eventAggregator,
    IFirewallUninstaller firewallUninstaller,
    IDiagnosticsManager diagnosticsManager) : AppScreen
{
    private static readonly ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public Action CloseAction => async () => await CloseModal();

    public async Task Reset()
    {
        try
        {
            diagnosticsManager.ResetToOriginalSettings(
                BrivaRiaConfig.AppExeLocation,
                new List<string>
                {
                    BrivaRiaConfig.ServiceExeName,
                    BrivaRiaConfig.AntivirusServiceName,
                },
                new List<string>
                {
                    BrivaRiaConfig.OpenVpnServiceName,
                    BrivaRiaConfig.WireguardServiceName,
                });

            // Runs only if the settings reset above returned without throwing.
            await firewallUninstaller.RemoveCalvelixFirewall();
            _logger.Info("Default settings were restored");
        }
        catch (DiagnosticsException ex)
        {
            // A DiagnosticsException from either the settings reset or the firewall removal lands
            // here; the return skips the success path below.
            _logger.Error(ex, "Failed to restore default settings");

            await CloseModal();
            await eventAggregator.PublishOnUIThreadAsync(new ShowHomeMessage());
            await eventAggregator.PublishOnUIThreadAsync(new ShowResetFailureMessage(ex.Message));
            return;
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to restore default settings");
            // A bare throw keeps the original stack trace for the caller.
            throw;
        }

        await CloseModal();
        await eventAggregator.PublishOnUIThreadAsync(new ShowHomeMessage(true));
    }

    private async Task CloseModal()
    {
        await TryCloseAsync();
    }
}
