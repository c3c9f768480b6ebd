/*
 * Shows the net-protection dialogs by delegating to the base class's Show overloads. Two methods
 * open a dialog by view model type. The rest build a warning or info dialog from text resources,
 * one button label and callbacks, and each passes its own string key as the last argument. The
 * Legacy-prefixed members forward one-to-one to the matching non-legacy methods, so both
 * interfaces share one implementation. No state is kept here beyond what the constructor hands to
 * the base.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Application;
using Calvelix.Common.Notifications.Dialogs.Managers;
using Calvelix.Common.Notifications.Dialogs.Rules;
using Calvelix.Dialogs;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Domain.Settings;
using Texts = Calvelix.Application.Resources.Texts;
using TelleRen.NetProtection.Dialogs;

namespace TelleRen.NetProtection.Managers;

public class NetProtectionDialogManager : DialogManagerBase, INetProtectionDialogManager, ILegacyNetProtectionDialogManager
{
    /// <summary>
    /// All dependencies go to the base unchanged; this class adds no fields.
    /// </summary>
    public NetProtectionDialogManager(IDialogWindowManager dialogWindowManager, IViewModelProvider viewModelProvider,
        SettingsStorage settingsStorage, GenericDialogViewModel.Factory genericDialogFactory,
        IDialogNotifierRule dialogNotifierRule)
        : base(dialogWindowManager, viewModelProvider, settingsStorage, genericDialogFactory, dialogNotifierRule)
    {
    }

    public Task ShowPauseNetProtection()
    {
        return Show<NetProtectionPauseViewModel>();
    }

    public Task ShowApproveRootCertificate()
    {
        return Show<ApproveRootCertificateViewModel>();
    }

    public Task ShowNetProtectionInitializationFailedDueToInternetConnection(Func<Task> tryAgain)
    {
        // Only the try-again label and its callback are supplied; the other optional slots are
        // null.
        return Show(DialogIconType.Warning,
            Texts.Antivirus_NetProtectionInitializationFailureNetworkAvailability_Message,
            Texts.Antivirus_NetProtectionInitializationFailureNetworkAvailability_Description,
            null,
            Texts.TryAgain, null,
            null,
            async () =>
            {
                // The lambda captures tryAgain and calls it only when the button is used, so a
                // null tryAgain fails then, not when the dialog is shown. Exceptions from tryAgain
                // surface through the lambda's task.
                await tryAgain();
            }, null,
            null,
            null,
            "NetProtectionInitFailedDueToNetwork");
    }

    public Task ShowNetProtectionInitializationFailed(Func<Task> tryAgain)
    {
        return Show(DialogIconType.Warning,
            Texts.Antivirus_NetProtectionInitializationFailure_Message,
            Texts.Antivirus_NetProtectionInitializationFailure_Description,
            null,
            Texts.TryAgain, null,
            null,
            async () =>
            {
                await tryAgain();
            }, null,
            null,
            null,
            "NetProtectionInitFailed");
    }

    public Task ShowNetProtectionInitializationFailedMultipleTimes(Func<Task> tryAgain, Func<Task> contactSupport)
    {
        // Unlike the other failure dialogs, this one also passes the HelpCenter label and a second
        // callback that runs contactSupport.
        return Show(DialogIconType.Warning,
            Texts.Antivirus_NetProtectionInitializationFailureMultipleTimes_Message,
            Texts.Antivirus_NetProtectionInitializationFailureMultipleTimes_Description,
            null,
            Texts.TryAgain, null,
            Texts.HelpCenter,
            async () =>
            {
                await tryAgain();
            }, null,
            async () =>
            {
                await contactSupport();
            }, null,
            "NetProtectionInitFailedMultipleTimes");
    }

    public Task ShowNetProtectionOnboardingDialog(Func<Task> startNetProtection)
    {
        // Uses the info icon rather than warning. The single button runs startNetProtection.
        return Show(DialogIconType.Info,
            Texts.Antivirus_NetProtection_Introduction_TitleText,
            Texts.Antivirus_NetProtection_Introduction_DescriptionText,
            null,
            Texts.Antivirus_NetProtection_Introduction_ButtonText, null,
            null,
            async () =>
            {
                await startNetProtection();
            }, null,
            null,
            null,
            "NetProtectionOnboarding");
    }

    /// <summary>
    /// Each Legacy member calls its non-legacy counterpart with the same arguments, so a change to
    /// a dialog above also changes the legacy path.
    /// </summary>
    public Task LegacyShowPauseNetProtection() => ShowPauseNetProtection();

    public Task LegacyShowApproveRootCertificate() => ShowApproveRootCertificate();

    public Task LegacyShowNetProtectionInitializationFailedDueToInternetConnection(Func<Task> tryAgain) =>
        ShowNetProtectionInitializationFailedDueToInternetConnection(tryAgain);

    public Task LegacyShowNetProtectionInitializationFailed(Func<Task> tryAgain) => ShowNetProtectionInitializationFailed(tryAgain);

    public Task LegacyShowNetProtectionInitializationFailedMultipleTimes(Func<Task> tryAgain, Func<Task> contactSupport) =>
        ShowNetProtectionInitializationFailedMultipleTimes(tryAgain, contactSupport);
}
