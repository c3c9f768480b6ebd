/*
 * Code-behind that loads the diagnostics failure dialog's XAML layout.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace BrivaRia.Home.Views
{
    public partial class DiagnosticsFailureView : BaseDialog
    {
        public DiagnosticsFailureView()
        {
            InitializeComponent();
        }
    }
}
