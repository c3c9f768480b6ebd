/*
 * Code-behind that only initializes the content declared in XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.AlternativeID {
	public partial class PersonaMask : UserControl {
		public PersonaMask() {
			InitializeComponent();
		}
	}
}
