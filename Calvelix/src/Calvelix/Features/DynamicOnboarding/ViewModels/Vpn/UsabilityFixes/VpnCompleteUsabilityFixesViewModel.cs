/*
 * Shows the user's connection details before and after connecting on the final VPN onboarding
 * screen. The current IP address, ISP, country, flag code and city come live from two state
 * trackers. The "old" country, country code and city are read once from a stored external user
 * data record each time the screen activates. Activation first publishes EndVpnOnboarding, then
 * loads that record and copies the service's completion status. The primary and exit commands each
 * send one analytics event under the action vpn_final_screen. Every reactive property is
 * registered on one CompositeDisposable, so Dispose tears all of them down together.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Calvelix.Common.StateTracking;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Vpn;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.Utilities;
using Calvelix.Vpn.ExternalUserData.StateTracker.States;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Vpn.UsabilityFixes;

public class VpnCompleteUsabilityFixesViewModel : OnboardingFeatureBaseViewModel, IDisposable
{
    private readonly IVpnOnboardingService _vpnOnboardingService;
    private readonly IUnsecuredExternalUserDataRepository _unsecuredExternalDataRepository;
    /// <summary>
    /// Each reactive property below is added here with AddTo, so a single Dispose call releases all
    /// of their subscriptions.
    /// </summary>
    private readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();

    public VpnCompleteUsabilityFixesViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOnboardingScreenService onboardingScreenService,
        IVpnOnboardingService vpnOnboardingService,
        IUnsecuredExternalUserDataRepository unsecuredExternalDataRepository,
        IStateTracker<IpAddressState> ipAddressStateTracker,
        IStateTracker<CountryState> countryStateTracker) : base(eventAggregator, analyticsController,
        onboardingScreenService)
    {
        _vpnOnboardingService = vpnOnboardingService;
        _unsecuredExternalDataRepository = unsecuredExternalDataRepository;
        // The Old* properties hold the default null until Activate fills them from the repository.
        OldCountry = new ReactivePropertySlim<string>().AddTo(_compositeDisposable);
        OldCountryCode = new ReactivePropertySlim<string>().AddTo(_compositeDisposable);
        OldCity = new ReactivePropertySlim<string>().AddTo(_compositeDisposable);
        // While the tracker reports Refreshing, the address maps to null so the view shows no
        // stale address. Any other status passes the address through. Example: a state with Status
        // Refreshing and a known IpAddress yields null.
        CurrentIpAddress = ipAddressStateTracker
            .State
            .Select(a => a.Status != IpAddressStatus.Refreshing ? a.IpAddress : null)
            .ToReadOnlyReactivePropertySlim()
            .AddTo(_compositeDisposable);
        // The ISP passes through whatever the status is, unlike the address above.
        CurrentIsp = ipAddressStateTracker
            .State
            .Select(a => a.Isp)
            .ToReadOnlyReactivePropertySlim()
            .AddTo(_compositeDisposable);
        // Country, flag code and city each follow the country tracker directly, with no status
        // filtering.
        CurrentCountry = countryStateTracker
            .State
            .Select(a => a.Country)
            .ToReadOnlyReactivePropertySlim()
            .AddTo(_compositeDisposable);
        CurrentFlagCode = countryStateTracker
            .State
            .Select(a => a.CountryCode)
            .ToReadOnlyReactivePropertySlim()
            .AddTo(_compositeDisposable);
        CurrentCity = countryStateTracker
            .State
            .Select(a => a.City)
            .ToReadOnlyReactivePropertySlim()
            .AddTo(_compositeDisposable);
    }

    public IReadOnlyReactiveProperty<string> CurrentIpAddress { get; }
    public IReadOnlyReactiveProperty<string> CurrentIsp { get; }
    public IReadOnlyReactiveProperty<string> CurrentCountry { get; }
    public IReadOnlyReactiveProperty<string> CurrentFlagCode { get; }
    public IReadOnlyReactiveProperty<string> CurrentCity { get; }
    public IReactiveProperty<string> OldCountry { get; }
    public IReactiveProperty<string> OldCity { get; }
    public IReactiveProperty<string> OldCountryCode { get; }

    /// <summary>
    /// UseCase and IsVpnConnected read through to the service on every get, and this class raises
    /// no change notification for them.
    /// </summary>
    public VpnOnboardingUseCase UseCase => _vpnOnboardingService.UseCase;

    public bool IsVpnConnected => _vpnOnboardingService.IsVpnConnected;

    public void Dispose()
    {
        _compositeDisposable.Dispose();
    }

    public override async Task Activate()
    {
        // The end message is published and awaited before the stored data is read, so it has
        // already gone out even if the read throws.
        await EventAggregator.PublishOnUIThreadAsync(new EndVpnOnboarding());
        var externalUserData = await _unsecuredExternalDataRepository.GetUnsecuredExternalUserData();
        // The completion status is assigned once per activation, as the value the service holds at
        // that moment.
        CompletionStatus = _vpnOnboardingService.CompletionStatus;
        // A null record or a null field becomes an empty string, so after activation none of the
        // three Old* values is null. Example: with no stored record, all three are "".
        OldCountry.Value = externalUserData?.Country ?? string.Empty;
        OldCountryCode.Value = externalUserData?.CountryCode ?? string.Empty;
        OldCity.Value = externalUserData?.City ?? string.Empty;
    }

    public override Task AfterPrimaryCommand()
    {
        SendVpnFinalScreenEvent("continue");
        return Task.CompletedTask;
    }

    public override Task AfterExitCommand()
    {
        SendVpnFinalScreenEvent("exit_setup");
        return Task.CompletedTask;
    }

    /// <summary>
    /// The analytics task is passed to Forget rather than awaited, so the command handlers return
    /// without waiting on analytics.
    /// </summary>
    private void SendVpnFinalScreenEvent(string label)
    {
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "vpn_final_screen",
            Label = label
        }).Forget();
    }
}
