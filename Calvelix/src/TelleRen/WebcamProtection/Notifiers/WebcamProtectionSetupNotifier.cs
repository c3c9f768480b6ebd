using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.WebcamProtection.Models;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using Calvelix.Dialogs;
using Calvelix.Dialogs.Antivirus.WebcamProtection;
using DetectedAntivirusProduct = Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models.AntivirusProduct;

namespace TelleRen.WebcamProtection.Notifiers;

/// <summary>
/// Shows the dialog for a webcam protection installation that stopped on something the user can
/// fix: other antivirus products to remove, or apps that hold the webcam. Other outcomes are left
/// to the webcam protection settings.
/// </summary>
public class WebcamProtectionSetupNotifier : IHandle<WebcamProtectionInstallationFinished>
{
    private readonly IAntivirusDialogManager _dialogManager;

    public WebcamProtectionSetupNotifier(IAntivirusDialogManager dialogManager)
    {
        _dialogManager = dialogManager;
    }

    public Task HandleAsync(WebcamProtectionInstallationFinished message, CancellationToken cancellationToken)
    {
        return message.FailureReason switch
        {
            WebcamProtectionInstallationFailureReason.OtherAntivirusProductsDetected =>
                _dialogManager.ShowOtherAntivirusProductsDetectedForWebcamProtectionSetup(
                    (message.OtherAntivirusProducts ?? []).Select(a => new DetectedAntivirusProduct(a.Name, a.PathToExe))),
            WebcamProtectionInstallationFailureReason.WebcamIsBeingUsed =>
                _dialogManager.Show<WebcamIsBeingUsedViewModel>((object)(message.ProcessesUsingWebcam ?? [])
                    .Select(p => new ProcessWebcamUsageModel(p.ProcessId, Path.GetFileNameWithoutExtension(p.AppPath), p.AppPath))
                    .ToArray()),
            _ => Task.CompletedTask
        };
    }
}
