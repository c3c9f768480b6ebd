/*
 * Code-behind for a TextBlock subclass whose content comes from its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Labels {
	public partial class LocationSectionHeader : TextBlock {
		public LocationSectionHeader() {
			InitializeComponent();
		}
	}
}
