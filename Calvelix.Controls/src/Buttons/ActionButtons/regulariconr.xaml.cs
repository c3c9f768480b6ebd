/*
 * Code-behind for an ActionButton subclass defined in XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Buttons.ActionButtons;

public partial class RegularIconR : ActionButton {
	public RegularIconR() {
		// Loads the element tree from the paired XAML.
		InitializeComponent();
	}
}
