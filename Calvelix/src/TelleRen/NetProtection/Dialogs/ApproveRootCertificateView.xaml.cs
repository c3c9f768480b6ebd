using Calvelix.Controls.DesignSystem.Dialogs;

namespace TelleRen.NetProtection.Dialogs;

public partial class ApproveRootCertificateView : BaseDialog
{
    public ApproveRootCertificateView()
    {
        // Loads the paired XAML; must run before the dialog is shown.
        InitializeComponent();
    }
}
