/*
 * Message naming a view model type to be shown. Each static factory wraps one fixed type and goes
 * through ForViewModel, whose Screen constraint rejects non-screen types at compile time. The
 * public constructor takes any Type with no such check.
 */
using System;
using Caliburn.Micro;
using Calvelix.AntivirusReminder.ViewModels;
using TelleRen.Quarantine.ViewModels;
using Calvelix.Features.SplitTunneling.ViewModels;
using Calvelix.LoginWithCode.ViewModels;
using Calvelix.Referral.ViewModels;
using Calvelix.Settings.ViewModels;
using Calvelix.Settings.ViewModels.Vpn;

namespace Calvelix.Settings.Messages;

public class ShowViewMessage
{
    /// <summary>
    /// Unlike ForViewModel, this constructor accepts any Type, including null or a type that is not
    /// a Screen.
    /// </summary>
    public ShowViewMessage(Type typeOfViewModel)
    {
        TypeOfViewModel = typeOfViewModel;
    }

    public Type TypeOfViewModel { get; }

    /// <summary>
    /// Each factory builds a new instance on every call, and nothing is cached.
    /// </summary>
    public static ShowViewMessage ForVpnSettings() => ForViewModel<VpnSettingsViewModel>();
    public static ShowViewMessage ForAutoConnectSettings() => ForViewModel<AutoConnectSettingsViewModel>();
    public static ShowViewMessage ForAppSettings() => ForViewModel<AppSettingsViewModel>();
    public static ShowViewMessage ForMyAccount() => ForViewModel<MyAccountViewModel>();
    public static ShowViewMessage ForHelpSettings() => ForViewModel<HelpSettingsViewModel>();
    public static ShowViewMessage ForHelpOptions() => ForViewModel<HelpOptionsViewModel>();
    public static ShowViewMessage ForHelpGuides() => ForViewModel<HelpGuidesViewModel>();
    public static ShowViewMessage ForSplitTunnelingSettings() => ForViewModel<SplitTunnelingViewModel>();
    public static ShowViewMessage ForLoginCodeInput() => ForViewModel<LoginCodeInputViewModel>();
    public static ShowViewMessage ForChangePassword() => ForViewModel<ChangePasswordViewModel>();

    public static ShowViewMessage ForSendDiagnostics() => ForViewModel<SendDiagnosticsViewModel>();

    public static ShowViewMessage ForAppAppearance() => ForViewModel<AppAppearanceViewModel>();

    public static ShowViewMessage ForReferral() => ForViewModel<ReferralViewModel>();

    public static ShowViewMessage ForAntivirusReminder() => ForViewModel<AntivirusReminderViewModel>();

    public static ShowViewMessage ForQuarantine() => ForViewModel<QuarantineViewModel>();

    /// <summary>
    /// Generic entry point for view models without a named factory. For example,
    /// ForViewModel&lt;VpnSettingsViewModel&gt;() gives the same message as ForVpnSettings().
    /// </summary>
    public static ShowViewMessage ForViewModel<T>() where T : Screen
    {
        return new(typeof(T));
    }
}
