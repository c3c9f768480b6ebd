namespace TelleRen.NetProtection.Managers;

public interface INetProtectionDialogManager
{
    Task ShowPauseNetProtection();
    Task ShowApproveRootCertificate();
    /// <summary>
    /// tryAgain and contactSupport are callbacks the dialog can invoke. The three failure variants
    /// differ by cause and by how many times setup has failed.
    /// </summary>
    Task ShowNetProtectionInitializationFailedDueToInternetConnection(Func<Task> tryAgain);
    Task ShowNetProtectionInitializationFailed(Func<Task> tryAgain);
    Task ShowNetProtectionInitializationFailedMultipleTimes(Func<Task> tryAgain, Func<Task> contactSupport);
    /// <summary>
    /// Offers web protection to a user who has not turned it on; startNetProtection runs when the
    /// offer is taken.
    /// </summary>
    Task ShowNetProtectionOnboardingDialog(Func<Task> startNetProtection);
}
