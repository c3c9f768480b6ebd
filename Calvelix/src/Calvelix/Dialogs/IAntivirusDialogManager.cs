/*
 * Declares the antivirus dialog contract on top of the shared dialog-manager base; each member
 * returns a Task for one dialog, some taking the detected antivirus products and the realtime ones
 * a flag for being opened from the tray.
 */
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;

namespace Calvelix.Dialogs;

public interface IAntivirusDialogManager : IDialogManagerBase
{
    Task ShowRealtimeOtherAvDetectedWarning(ICollection<AntivirusProduct> installedAvProducts);
    Task ShowRealtimePause(bool isCalledFromTray = false);
    Task ShowRealtimeConfirmOff(bool isCalledFromTray = false);

    Task ShowOtherAntivirusProductsDetected(IEnumerable<AntivirusProduct> installedAvProducts);
    Task ShowOtherAntivirusProductsDetectedForWebcamProtectionSetup(
        IEnumerable<AntivirusProduct> installedAvProducts
    );
    Task ShowWebcamProtectionInstallationWentWrong();

    Task ShowExcludeWebsite();
}
