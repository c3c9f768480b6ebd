/*
 * Code-behind for a BaseDialog-derived view whose constructor loads its XAML-defined content.
 */
namespace Calvelix.Dialogs.Antivirus.WebcamProtection {

    public partial class WebcamIsBeingUsedView : Calvelix.Controls.DesignSystem.Dialogs.BaseDialog {

        public WebcamIsBeingUsedView() {
            InitializeComponent();
        }
    }
}
