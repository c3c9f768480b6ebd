/*
 * Dialog code-behind deriving from BaseDialog; construction only loads its XAML layout.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.BackgroundServices {
	public partial class BackgroundServiceRunningView : BaseDialog {
		public BackgroundServiceRunningView() {
			InitializeComponent();
		}
	}
}
