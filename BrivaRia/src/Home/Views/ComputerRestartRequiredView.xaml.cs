/*
 * Code-behind that loads the restart-required dialog's XAML.
 */
using Calvelix.Controls.DesignSystem.Dialogs;
using System.Windows.Controls;

namespace BrivaRia.Home.Views
{
    public partial class ComputerRestartRequiredView : BaseDialog
    {
        public ComputerRestartRequiredView()
        {
            InitializeComponent();
        }
    }
}
