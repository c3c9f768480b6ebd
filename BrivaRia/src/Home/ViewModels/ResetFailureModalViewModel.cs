/*
 * Failure modal for a settings reset. It shows an ErrorMessage that is set from outside. After
 * closing, it either opens the support site or republishes ShowResetWarningModalMessage so the
 * user can retry.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Autofac;
using Caliburn.Micro;
using BrivaRia.Home.Messages;

namespace BrivaRia.Home.ViewModels;

public class ResetFailureModalViewModel(IEventAggregator eventAggregator) : AppScreen
{
    public string ErrorMessage { get; set; }

    public Action CloseAction => async () => await CloseModal();

    public async Task ContactSupport()
    {
        await CloseModal();

        // UseShellExecute lets the shell open the URL in the default browser; without it,
        // Process.Start treats the string as an executable path.
        ProcessStartInfo processStartInfo = new()
        {
            FileName = "https://support.vpnapp.example/hc/en-us",
            UseShellExecute = true
        };

        Process.Start(processStartInfo);
    }

    public async Task TryAgain()
    {
        await CloseModal();
        await eventAggregator.PublishOnUIThreadAsync(new ShowResetWarningModalMessage());
    }

    private async Task CloseModal()
    {
        await TryCloseAsync();
    }
}
