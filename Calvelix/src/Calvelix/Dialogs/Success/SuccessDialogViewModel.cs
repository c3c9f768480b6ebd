using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs.Success;

/// <summary>
/// Confirms that what the user asked for (a service restart, a sent feedback) went through; it
/// only closes.
/// </summary>
public class SuccessDialogViewModel : DialogScreen
{
    public SuccessDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager, ICultureController cultureController)
        : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
    }

    public Task Close() => TryCloseAsync();
}
