using System.Windows.Controls;

namespace Calvelix.Settings.Views;

public partial class SettingsDivider : UserControl
{
	public SettingsDivider()
	{
		// Builds the control from its XAML.
		InitializeComponent();
	}
}
