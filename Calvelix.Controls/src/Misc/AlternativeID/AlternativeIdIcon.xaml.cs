/*
 * Code-behind; the constructor only loads the UserControl's XAML content.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.AlternativeID {
	public partial class AlternativeIdIcon : UserControl {
		public AlternativeIdIcon() {
			InitializeComponent();
		}
	}
}
