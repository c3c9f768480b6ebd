/*
 * Code-behind that just loads the visuals declared in its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Alert {
	public partial class CalvelixAlertLogo : UserControl {
		public CalvelixAlertLogo() {
			InitializeComponent();
		}
	}
}
