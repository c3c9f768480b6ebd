using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Languages;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;

namespace TelleRen.NetProtection.Dialogs;

/// <summary>
/// Tells the user that web protection needs its root certificate approved in the Windows prompt.
/// </summary>
public class ApproveRootCertificateViewModel : DialogScreen
{
    public ApproveRootCertificateViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ICultureController cultureController) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        // Both texts are resolved here by key string, so renaming a resource key needs these
        // strings changed too.
        Message = GetTranslation("Antivirus_ApproveRootCertificate_Message");
        Description = GetTranslation("Antivirus_ApproveRootCertificate_Description");
    }

    public ITranslation Message { get; }

    public ITranslation Description { get; }

    /// <summary>
    /// Closes through TryCloseAsync, so the screen's own close checks can still refuse the close.
    /// </summary>
    public async Task Close()
    {
        await TryCloseAsync();
    }
}
