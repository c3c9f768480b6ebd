/*
 * Tells the user about antivirus setup outcomes; most notices take a failure notification context,
 * while the admin rights rejection and the two install success messages take none.
 */
using TelleRen.Setup.Models;

namespace TelleRen.Setup.Notifiers;

public interface IAntivirusSetupResultUserNotifier
{
    Task ShowWindowsUpdateNeeded(AntivirusSetupFailedNotificationContext notificationContext);
    Task ShowSetupFailedNotEnoughSpace(AntivirusSetupFailedNotificationContext notificationContext);
    Task ShowAdminRightsRejected();
    Task ShowSetupFailedNoInternetConnection(AntivirusSetupFailedNotificationContext notificationContext);
    Task ShowInstallSucceededRebootNeeded();
    Task ShowSetupFailedRestartNeeded(AntivirusSetupFailedNotificationContext notificationContext);
    Task ShowSetupFailedTechnicalIssue(AntivirusSetupFailedNotificationContext notificationContext);
    Task ShowInstallSucceeded();
}
