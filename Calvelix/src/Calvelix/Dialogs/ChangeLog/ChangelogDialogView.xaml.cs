/*
 * Changelog dialog code-behind; its constructor just loads the XAML markup.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.ChangeLog {
	public partial class ChangelogDialogView : BaseDialog {
		public ChangelogDialogView() {
			InitializeComponent();
		}
	}
}
