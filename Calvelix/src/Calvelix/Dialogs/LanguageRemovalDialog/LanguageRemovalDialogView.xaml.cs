/*
 * Empty code-behind dialog for the language removal view model.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.LanguageRemovalDialog;

public partial class LanguageRemovalDialogView : BaseDialog
{
    public LanguageRemovalDialogView()
    {
    }
}
