/*
 * Code-behind for the service restart dialog; it only loads its XAML markup.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.Service;

public partial class ServiceRestartDialogView : BaseDialog
{
    public ServiceRestartDialogView()
    {
        InitializeComponent();
    }
}
