/*
 * Records, once, whether ACS is supported, and sends an analytics event when a successful
 * antivirus setup follows a stored "not supported" result. The stored value is a nullable flag.
 * Whichever comes first fills it: the app-start check against the compatibility checker or the
 * antivirus-download step result. After that, both writers leave it alone because a result exists.
 * When setup finishes successfully, `SendAcsSupportResolved` fires only if the stored flag is
 * exactly false.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.Setup;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Settings.Interfaces;
using TelleRen.Setup.Analytics;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using CompatibilityStatus = Calvelix.Infrastructure.Antivirus.Compatibility.Models.AntivirusCompatibilityStatus;

namespace TelleRen.Setup.Managers;

public class AcsSupportAnalyticsManager : IHandle<AppStarting>, IHandle<AntivirusSetupStepFinished>, IHandle<AntivirusSetupFinished>
{
    private readonly IAcsSupportAnalytics _acsSupportAnalytics;
    private readonly IAcsSupportStorage _acsSupportStorage;
    private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;

    public AcsSupportAnalyticsManager(IAcsSupportAnalytics acsSupportAnalytics, IAcsSupportStorage acsSupportStorage,
        IAntivirusCompatibilityChecker antivirusCompatibilityChecker)
    {
        _acsSupportAnalytics = acsSupportAnalytics;
        _acsSupportStorage = acsSupportStorage;
        _antivirusCompatibilityChecker = antivirusCompatibilityChecker;
    }

    public async Task HandleAsync(AntivirusSetupFinished message, CancellationToken cancellationToken)
    {
        // Failed setups never count as resolving ACS support.
        if (!message.WasSuccess)
        {
            return;
        }

        // A stored true or a missing result both skip the event, so only a stored false leads to
        // it.
        if (await WasAcsSupportedBefore())
        {
            return;
        }

        _acsSupportAnalytics.SendAcsSupportResolved();
    }

    public async Task HandleAsync(AntivirusSetupStepFinished message, CancellationToken cancellationToken)
    {
        if (message.Step != AntivirusSetupStep.AntivirusDownload)
        {
            return;
        }

        // The first recorded result wins; later download steps cannot overwrite it.
        if (await AcsSupportResultExists())
        {
            return;
        }

        // Any download outcome except a license download error counts as supported, including a
        // step that failed for another reason.
        var isAcsSupported = message.Reason != FailureReason.LicenseDownloadError;

        await HandleAvSupportAnalytics(isAcsSupported);
    }

    public async Task HandleAsync(AppStarting message, CancellationToken cancellationToken)
    {
        if (await AcsSupportResultExists())
        {
            return;
        }

        // Every compatibility status other than AcsNotSupported, unknown ones included, is
        // recorded as supported.
        var isAcsSupported = _antivirusCompatibilityChecker.AntivirusCompatibilityStatus != CompatibilityStatus.AcsNotSupported;

        await HandleAvSupportAnalytics(isAcsSupported);
    }

    private async Task HandleAvSupportAnalytics(bool isAcsSupported)
    {
        await UpdateAcsSupportResult(isAcsSupported);
    }

    private async Task<bool> WasAcsSupportedBefore()
    {
        var acsSupportResult = await _acsSupportStorage.GetAcsSupportResult();
        // Null compares unequal to false, so no result reads as "supported before"; for example
        // null gives true and false gives false.
        return acsSupportResult != false;
    }

    private async Task<bool> AcsSupportResultExists()
    {
        var acsSupportResult = await _acsSupportStorage.GetAcsSupportResult();
        return acsSupportResult != null;
    }

    private async Task UpdateAcsSupportResult(bool isSupported)
    {
        await _acsSupportStorage.UpdateAcsSupportResult(isSupported);
    }
}
