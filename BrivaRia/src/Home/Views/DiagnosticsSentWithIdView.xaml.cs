/*
 * Code-behind that loads the XAML of the dialog showing the diagnostics id.
 */
using Calvelix.Controls.DesignSystem.Dialogs;
using System.Windows;

namespace BrivaRia.Home.Views
{
    public partial class DiagnosticsSentWithIdView : BaseDialog
    {
        public DiagnosticsSentWithIdView()
        {
            InitializeComponent();
        }
    }
}
