/*
 * Shows legacy net protection dialogs for pausing, root certificate approval and initialization
 * failures; failure dialogs receive a retry callback, and the repeated-failure dialog also gets a
 * contact-support callback.
 */
namespace TelleRen.NetProtection.Managers;

public interface ILegacyNetProtectionDialogManager
{
    Task LegacyShowPauseNetProtection();

    Task LegacyShowApproveRootCertificate();

    Task LegacyShowNetProtectionInitializationFailedDueToInternetConnection(Func<Task> tryAgain);

    Task LegacyShowNetProtectionInitializationFailed(Func<Task> tryAgain);

    Task LegacyShowNetProtectionInitializationFailedMultipleTimes(Func<Task> tryAgain, Func<Task> contactSupport);
}
