/*
 * Code-behind that loads the reset failure dialog's XAML layout.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace BrivaRia.Home.Views
{
    public partial class ResetFailureModalView : BaseDialog
    {
        public ResetFailureModalView()
        {
            InitializeComponent();
        }
    }
}
