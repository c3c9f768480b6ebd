/*
 * Code-behind whose only job is loading this control's XAML-defined content.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Alert {
	public partial class AlertIcon : UserControl {
		public AlertIcon() {
			InitializeComponent();
		}
	}
}
