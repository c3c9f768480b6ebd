/*
 * Code-behind whose constructor just loads this control's XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.AlternativeID {
	public partial class SecurePhone : UserControl {
		public SecurePhone() {
			InitializeComponent();
		}
	}
}
