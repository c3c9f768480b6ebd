/*
 * Extends IDialogManagerBase with antivirus dialogs: other installed antivirus products, real-time
 * pause and turn-off confirmation, webcam protection setup problems, and website exclusion.
 * isCalledFromTray defaults to false. The detection methods take either an ICollection or an
 * IEnumerable of AntivirusProduct.
 */
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Dialogs;

public interface ILegacyAntivirusDialogManager : IDialogManagerBase
{
    Task LegacyShowRealtimeOtherAvDetectedWarning(ICollection<AntivirusProduct> installedAvProducts);
    Task LegacyShowRealtimePause(bool isCalledFromTray = false);
    Task LegacyShowRealtimeConfirmOff(bool isCalledFromTray = false);
    Task LegacyShowOtherAntivirusProductsDetected(IEnumerable<AntivirusProduct> installedAvProducts);
    Task LegacyShowOtherAntivirusProductsDetectedForWebcamProtectionSetup(IEnumerable<AntivirusProduct> installedAvProducts);
    Task LegacyShowWebcamProtectionInstallationWentWrong();
    Task LegacyShowExcludeWebsite();
}
