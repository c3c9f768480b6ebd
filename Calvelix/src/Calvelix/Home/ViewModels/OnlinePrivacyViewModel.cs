/*
 * Backs the home panel that shows the current public IP, the country and its flag, plus the IP
 * rotator toggle. The IP and country values are projections of two state trackers, turned into
 * read-only reactive properties in the constructor. Aggregator messages keep the rotator and
 * connection flags up to date, and ScreenOpened loads their current values when the screen opens.
 * Dispose releases every reactive property, including the tracker projections.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Reactive.Bindings;
using Reactive.Bindings.TinyLinq;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources.Geo;
using Calvelix.Common.StateTracking;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities;
using Calvelix.Vpn.ExternalUserData.StateTracker.States;

namespace Calvelix.Home.ViewModels;

public class OnlinePrivacyViewModel :
    AppScreen,
    IHandle<ListenIpRotatorChanged>,
    IHandle<VpnStateChanged>,
    IDisposable
{
    private readonly ISettingsStorage _settingsStorage;
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IVpnConnectionManager _vpnConnectionManager;

    /// <summary>
    /// Set from the saved setting when the screen opens, then kept in step by
    /// ListenIpRotatorChanged messages.
    /// </summary>
    public IReactiveProperty<bool> IsIpRotatorEnabled { get; } = new ReactivePropertySlim<bool>();

    public IReactiveProperty<bool> IsConnected { get; } = new ReactivePropertySlim<bool>();

    public IReactiveProperty<bool> IsIpRotatorToggleVisible { get; } = new ReactivePropertySlim<bool>();

    public OnlinePrivacyViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ISettingsStorage settingsStorage,
        ILegacyDialogManager dialogManager,
        IVpnConnectionManager vpnConnectionManager,
        IStateTracker<IpAddressState> ipAddressStateTracker,
        IStateTracker<CountryState> countryStateTracker,
        Arm64Options arm64Options)
        : base(eventAggregator, analyticsController)
    {
        _settingsStorage = settingsStorage;
        _dialogManager = dialogManager;
        _vpnConnectionManager = vpnConnectionManager;

        // Visibility of the toggle is taken once, from the injected options, and is not changed
        // afterwards by this class.
        IsIpRotatorToggleVisible.Value = arm64Options.IsIpRotatorEnabled;

        var loadingTranslation = GetTranslation("Loading_InProgress");

        // While the tracker reports Refreshing, the shared loading translation is shown; any other
        // status shows the raw IP address wrapped as a static translation.
        CurrentIpText = ipAddressStateTracker.State.Select(
            state => state.Status == IpAddressStatus.Refreshing
                ? loadingTranslation
                : new StaticTranslation(state.IpAddress)).ToReadOnlyReactivePropertySlim();

        // The country code is used as a resource key; when no localized name exists, the tracker's
        // own country name is shown.
        NameForCurrentLocation = countryStateTracker.State.Select(state => GetTranslatedCountryName(state.CountryCode, state.Country)).ToReadOnlyReactivePropertySlim();

        FlagForCurrentLocation = countryStateTracker.State.Select(state => state.CountryCode).ToReadOnlyReactivePropertySlim();
    }

    public IReadOnlyReactiveProperty<ITranslation> CurrentIpText { get; }
    public IReadOnlyReactiveProperty<string> FlagForCurrentLocation { get; }
    public IReadOnlyReactiveProperty<string> NameForCurrentLocation { get; }

    public void Dispose()
    {
        IsIpRotatorEnabled.Dispose();
        CurrentIpText.Dispose();
        FlagForCurrentLocation.Dispose();
        NameForCurrentLocation.Dispose();
        IsConnected.Dispose();
        IsIpRotatorToggleVisible.Dispose();
    }

    public Task HandleAsync(ListenIpRotatorChanged message, CancellationToken cancellationToken)
    {
        IsIpRotatorEnabled.Value = message.IsOn;
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        SetConnectedStatus();
        return Task.CompletedTask;
    }

    public async Task ToggleIpRotator(bool isToggled)
    {
        // The info dialog is awaited before the setting is saved, so it only appears while the
        // stored flag says it has not been shown yet.
        if (!await _settingsStorage.GetIsIpRotatorInfoShown())
        {
            await _dialogManager.LegacyShowIpRotatorInfo();
        }

        await _settingsStorage.SaveIsIpRotatorEnabled(isToggled);

        // Analytics are only sent when the rotator is turned on, and the call is not awaited, so
        // it never delays the toggle.
        if (isToggled)
        {
            AnalyticsController.TriggerButtonClickEvent("HomeScreenYourIpAddress", "ToggleIpRotator").Forget();
        }
    }

    internal override async Task ScreenOpened()
    {
        // Loads the stored setting and the current connection state, because changes made before
        // the screen opened produced no messages here.
        IsIpRotatorEnabled.Value = await _settingsStorage.GetIsIpRotatorEnabled();
        SetConnectedStatus();
    }

    private void SetConnectedStatus() => IsConnected.Value = _vpnConnectionManager.VpnState == VpnState.Connected;

    /// <summary>
    /// Looks up the name in the culture held by the Geo resources; a null result means the fallback
    /// name is used.
    /// </summary>
    private static string GetTranslatedCountryName(string countryCode, string fallbackName) => Geo.ResourceManager.GetString(countryCode, Geo.Culture) ?? fallbackName;
}
