/*
 * Controls a donation prompt that may appear after the VPN connects. Experiment updates set two
 * flags: one applies only when the location code is UA, the other applies to every location. Each
 * VPN state change first hides the prompt. On Connected, it reads the stored connection count and
 * shows the prompt after a one-second delay if the count is odd and a flag allows it. Showing the
 * prompt logs a screen view, and the donate and close actions hide it and log a button click.
 */
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities;

namespace Calvelix.HomeTips.ViewModels;

public class HelpUkraineViewModel : AppScreen,
    IHandle<VpnStateChanged>,
    IHandle<ExperimentsChanged> 
{
    private readonly SettingsStorage _settings;
    private bool _show;
    /// <summary>
    /// Both flags start true, so until the first ExperimentsChanged arrives the prompt is allowed
    /// everywhere.
    /// </summary>
    private bool _isFeatureOnInUkraine = true;
    private bool _isFeatureOnEverywhere = true;
        
    public HelpUkraineViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, SettingsStorage settings) : base(eventAggregator, analyticsController)
    {
        _settings = settings;
    }

    public bool Show
    {
        get => _show;
        set
        {
            Set(ref _show, value);
            if (value)
                AnalyticsController.TriggerScreenViewEvent("DonateToUkraine").Forget();
        }
    }

    public Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
    {
        _isFeatureOnInUkraine = message.Experiments.HasBVariantOf("slava_ukraini");
        _isFeatureOnEverywhere = message.Experiments.HasBVariantOf("slava_ukraini_all");
        
        return Task.CompletedTask;
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        Show = false;
        if (message.State == VpnState.Connected)
        {
            // Await applies before the modulo, and the result is zero only for odd counts: 3 gives
            // 3 % 2 - 1 = 0 and shows the prompt, 4 gives -1 and does not.
            var totalConnections = await _settings.GetTotalConnectionCount() % 2 -1;
            var satisfyUkraineOnly = _isFeatureOnInUkraine && message.Location.Value?.Code == "UA";
                
            if (totalConnections == 0 && (satisfyUkraineOnly || _isFeatureOnEverywhere))
            {
                await Task.Delay(1000, cancellationToken); // to make sure the feature won't pop up during window animation
                if (message.State == VpnState.Connected)
                {
                    Show = true;
                }
            }
        }    

    }

    public void Donate()
    {
        Show = false;
        AnalyticsController.TriggerButtonClickEvent("DonateToUkraineCTA").Forget();
        // Shell execute passes the address to the system's default handler for it, so it opens
        // outside the app.
        Process.Start(new ProcessStartInfo("https://www.icrc.org/en/donate/ukraine") { UseShellExecute = true });
    }

    public void Close()
    {
        Show = false;
        AnalyticsController.TriggerButtonClickEvent("DonateToUkraineClose").Forget();
    }
}
