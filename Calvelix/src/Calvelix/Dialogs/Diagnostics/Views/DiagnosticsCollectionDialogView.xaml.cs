/*
 * Code-behind for the diagnostics collection dialog view; its constructor only loads the
 * XAML-defined layout.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.Diagnostics.Views
{
    /// <summary>
    /// Interaction logic for DiagnosticsCollectionDialogView.xaml
    /// </summary>
    public partial class DiagnosticsCollectionDialogView : BaseDialog
    {
        public DiagnosticsCollectionDialogView()
        {
            InitializeComponent();
        }
    }
}
