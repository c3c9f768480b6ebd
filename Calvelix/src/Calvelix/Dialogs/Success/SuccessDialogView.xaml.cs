using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.Success;

public partial class SuccessDialogView : BaseDialog
{
    /// <summary>
    /// The code-behind only loads the XAML of this BaseDialog.
    /// </summary>
    public SuccessDialogView()
    {
        InitializeComponent();
    }
}
