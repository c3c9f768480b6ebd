using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.PauseVpn;

public partial class PauseVpnDialogView : BaseDialog
{
    /// <summary>
    /// Derives from BaseDialog rather than UserControl; the code-behind only loads the XAML.
    /// </summary>
    public PauseVpnDialogView()
    {
        InitializeComponent();
    }
}
