/*
 * Dialog view model that adds nothing to DialogScreen. Its single constructor hands all four
 * dependencies to the base unchanged, so all behaviour comes from DialogScreen.
 */
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;
using Caliburn.Micro;

namespace Calvelix.Dialogs.Antivirus.Service;

public class AntivirusServiceRestartDialogViewModel : DialogScreen
{
    /// <summary>
    /// Parameters are forwarded in order, so they must line up with the DialogScreen constructor.
    /// </summary>
    public AntivirusServiceRestartDialogViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ICultureController cultureController)
        : base(eventAggregator,
            analyticsController,
            dialogManager,
            cultureController)
    {
    }
}
