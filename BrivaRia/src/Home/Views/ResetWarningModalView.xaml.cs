/*
 * Code-behind that loads the reset warning dialog's XAML layout.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace BrivaRia.Home.Views;

public partial class ResetWarningModalView : BaseDialog
{
    public ResetWarningModalView()
    {
        InitializeComponent();
    }
}
