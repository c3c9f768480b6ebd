/*
 * Handles the antivirus setup outcome: success with reboot and update flags, or failure with a
 * failure model.
 */
using TelleRen.Setup.Models;

namespace TelleRen.Setup.Services;

public interface IAntivirusSetupResultHandler
{
    Task HandleAntivirusSetupSuccessful(bool isRebootNeeded, bool isUpdate);
    Task HandleAntivirusSetupFailed(AntivirusSetupFailedModel setupFailedModel);
}
