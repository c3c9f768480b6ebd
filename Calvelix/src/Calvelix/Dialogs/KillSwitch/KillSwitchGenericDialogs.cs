using System.Threading.Tasks;
using Calvelix.Application.Resources;
using Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Dialogs.KillSwitch;

/// <summary>
/// The kill switch's generic dialogs: a toggle that failed, named for analytics by the caller.
/// </summary>
public class KillSwitchGenericDialogs
{
    private readonly ILegacyDialogManager _dialogManager;

    public KillSwitchGenericDialogs(ILegacyDialogManager dialogManager)
    {
        _dialogManager = dialogManager;
    }

    public Task ShowToggleProblem(string analyticsName) =>
        _dialogManager.Show(DialogIconType.Warning,
            Texts.DynamicOnboarding_GenericError_SomethingWentWrong,
            Texts.DynamicOnboarding_GenericError_SomethingWentWrongDetails,
            primaryActionText: Texts.OkScreen_ButtonText_GotIt,
            analyticsName: analyticsName);
}
