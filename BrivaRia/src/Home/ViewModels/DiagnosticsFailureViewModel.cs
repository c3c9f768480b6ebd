/*
 * Dialog model for failed diagnostics. Each action closes the dialog first. Contact support then
 * opens a support article in the browser, and try again reruns collection on the shared
 * DiagnosticsViewModel.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using BrivaRia.Diagnostics;
using Calvelix.Utilities.Browsing;

namespace BrivaRia.Home.ViewModels;

public class DiagnosticsFailureViewModel(DiagnosticsViewModel diagnosticsViewModel, IBrowser browser) : AppScreen
{
    public Action CloseAction => async () =>
    {
        await TryCloseAsync();
    };

    public async Task ContactSupport()
    {
        await TryCloseAsync();

        // Opens the article with two tracking query values appended.
        await browser.ShowLink("https://support.vpnapp.example/hc/en-us/articles/360013147119-Collecting-diagnostics-failed",
            ["utm_campaign=link", "utm_content=contact"]);

    }

    public async Task TryAgain()
    {
        await TryCloseAsync();

        await diagnosticsViewModel.Collect();
    }
}
