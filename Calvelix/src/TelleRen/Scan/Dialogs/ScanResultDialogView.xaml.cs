/*
 * Code-behind for the scan result dialog that only loads its XAML layout.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace TelleRen.Scan.Dialogs;

public partial class ScanResultDialogView : BaseDialog
{
    public ScanResultDialogView()
    {
        InitializeComponent();
    }
}
