/*
 * Code-behind with no logic beyond loading its XAML-defined visuals.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.AlternativeID {
	public partial class Email : UserControl {
		public Email() {
			InitializeComponent();
		}
	}
}
