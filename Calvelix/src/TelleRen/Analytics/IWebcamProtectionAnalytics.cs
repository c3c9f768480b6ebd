/*
 * Records webcam protection analytics: user toggles, trusted app list changes with their counts,
 * and each choice a user makes from a blocked-access notification.
 */
namespace TelleRen.Analytics;

public interface IWebcamProtectionAnalytics
{
    void WebcamProtectionChangedByUser(bool isEnabled);
    void UserAddedTrustedApps(int count);
    void UserRemovedTrustedApps(int count);
    void UserWasNotifiedAppAccessToWebcamBlocked();
    void UserSelectedToContinueBlockingFromNotification();
    void UserSelectedToAddToListFromNotification();
    void UserSelectedToAllowFromNotification();
    void UserSelectedToDenyFromNotification();
    void UserSelectedToCloseNotification();
}
