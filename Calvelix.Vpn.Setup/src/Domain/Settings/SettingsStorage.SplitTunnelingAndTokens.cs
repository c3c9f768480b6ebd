/*
 * Setters that write single fields of UserSettings through SynchronizeWhile and then tell
 * listeners. Each write is handed over as a lambda that assigns one property. Where an event is
 * raised, it fires only after the awaited write has finished, so handlers see the new value. Some
 * setters, such as the pop-up, pause, wizard and user ones, raise no event.
 */
using System.Threading.Tasks;
using Calvelix.Domain.Anonymization.Setup;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Notifications;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.SmartVPN.GeolocationSetup;
using Calvelix.Domain.Subscription;
using Calvelix.Domain.Subscription.AutomaticBilling;
using Calvelix.Domain.Subscription.RecurringBilling.QuickStart;
using Calvelix.Domain.UI.Language;
using System.Collections.Generic;
using Calvelix.VPN.Domain.Features.DedicatedIpSetup;
using Calvelix.Domain.SmartVPN.ServerPicker;
using Calvelix.Domain.UI.Brand;
using Calvelix.Domain.UI.Theme;
using Calvelix.Domain.VPN.CustomSetup;
using Calvelix.Domain.Features.RemoteDiagnostics.Setup;
using Calvelix.Domain.VPN.MaliciousNetworkDetection;
using Calvelix.Domain.VPN.Protocol;
using Calvelix.Domain.VPN.Service.AutoStartSetup;
using Calvelix.Domain.VPN.Service.VpnOnSetup;
using Calvelix.Domain.VPN.WifiDefenderSetup;
using System;

namespace Calvelix.Domain.Settings
{
  public partial class SettingsStorage : IDedicatedIpSettingsStorage, IMaliciousNetworkDetectionSettingStorage, IPauseVpnSettings
  {
    public async Task SetSplitTunnelingEnabled(bool isEnabled)
    {
      SettingsStorage ss = this;
      await ss.SynchronizeWhile((Action<UserSettings>) (us => us.IsSplitTunnelingEnabled = isEnabled));
      // Two events follow the write: the new flag first, then the application list. The list is
      // re-read through GetSplitTunnelingApplications rather than taken from the caller.
      ss.SplitTunnelingEnabledChanged?.Invoke((object) ss, isEnabled);
      EventHandler<List<UserApplication>> applicationsChanged = ss.SplitTunnelingApplicationsChanged;
      // The list is read only when a handler is attached, so no read happens when nobody listens.
      if (applicationsChanged != null)
        applicationsChanged((object) ss, await ss.GetSplitTunnelingApplications());
    }

    public async Task SaveSplitTunnelingApplications(List<UserApplication> applications)
    {
      SettingsStorage ss = this;
      // The caller's list is stored as given, and the same reference goes to the event handlers.
      await ss.SynchronizeWhile((Action<UserSettings>) (us => us.SplitTunnelingApplications = applications));
      ss.SplitTunnelingApplicationsChanged?.Invoke((object) ss, applications);
    }

    public async Task SetMaliciousNetworkDetectionEnabled(bool isEnabled)
    {
      SettingsStorage ss = this;
      await ss.SynchronizeWhile((Action<UserSettings>) (us => us.IsMaliciousNetworkDetectionEnabled = isEnabled));
      ss.MaliciousNetworkDetectionEnabledChanged?.Invoke((object) ss, isEnabled);
    }

    public async Task SaveExcludedSplitTunnelingApplications(List<UserApplication> applications)
    {
      SettingsStorage ss = this;
      await ss.SynchronizeWhile((Action<UserSettings>) (us => us.ExcludedSplitTunnelingApplications = applications));
      ss.ExcludedSplitTunnelingApplicationsChanged?.Invoke((object) ss, applications);
    }

    public async Task SaveGeolocationProviderUrls(List<string> providerUrls)
    {
      SettingsStorage ss = this;
      await ss.SynchronizeWhile((Action<UserSettings>) (us => us.GeolocationProviderUrls = providerUrls));
      ss.GeolocationProviderUrlsSaved?.Invoke((object) ss, providerUrls);
    }

    public async Task SaveWizardProductAvailability(bool isWizardProductAvaliable) => await this.SynchronizeWhile((Action<UserSettings>) (us => us.HasWizardOnboardingProductAvailable = isWizardProductAvaliable));

    public async Task SaveTokens(Tokens tokens)
    {
      SettingsStorage ss = this;
      // The old tokens must be read before the overwrite below, or the comparison would always see
      // the new value.
      Option<Tokens> currentTokens = await ss.GetToken();
      await ss.SynchronizeWhile((Action<UserSettings>) (us => us.Tokens = tokens));
      // Only AuthenticationToken is compared. If the stored and new tokens both hold token "a" but
      // differ in other fields, tokensDiffer is false.
      bool tokensDiffer = currentTokens.HasValue && currentTokens.Value.AuthenticationToken != tokens.AuthenticationToken;
      // The event fires on the first save, when nothing is stored yet, or when the authentication
      // token changed. Otherwise the new tokens are saved silently.
      if (!currentTokens.HasValue | tokensDiffer)
        ss.TokensChanged?.Invoke((object) ss, tokens);
    }

    public async Task SetDedicatedIpSetupShown(bool setupShown)
    {
      SettingsStorage ss = this;
      // A fresh args object replaces the whole DedicatedIpSetup value, with only HasShownSetup
      // set. Handlers receive just the bool.
      await ss.SynchronizeWhile((Action<UserSettings>) (us => us.DedicatedIpSetup = new DedicatedIpSettingsChangedEventArgs()
      {
        HasShownSetup = setupShown
      }));
      ss.DedicatedIpSettingsChanged?.Invoke((object) ss, setupShown);
    }

    public async Task SetPopUpSettings(TrayPopUpSettings settings)
    {
      var ss = this;
      // No event is raised here, so listeners are not told about pop-up changes.
      await ss.SynchronizeWhile((Action<UserSettings>) (us => us.TrayPopUpSettings = settings));
    }

    /// <summary>
    /// Saved without an event, unlike the other toggles above.
    /// </summary>
    public async Task SavePauseVpnEnabled(bool isEnabled) => await this.SynchronizeWhile((Action<UserSettings>) (us => us.IsPauseVpnEnabled = isEnabled));

    public async Task SaveUser(User user) => await this.SynchronizeWhile((Action<UserSettings>) (us => us.User = user));
  }
}
