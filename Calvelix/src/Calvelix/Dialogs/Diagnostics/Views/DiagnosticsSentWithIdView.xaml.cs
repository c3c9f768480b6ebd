/*
 * Code-behind for the dialog that shows the sent diagnostics id; its constructor only loads the
 * XAML-defined layout.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.Diagnostics.Views
{
    /// <summary>
    /// Interaction logic for DiagnosticsSentWithIdView.xaml
    /// </summary>
    public partial class DiagnosticsSentWithIdView : BaseDialog
    {
        public DiagnosticsSentWithIdView()
        {
            InitializeComponent();
        }
    }
}
