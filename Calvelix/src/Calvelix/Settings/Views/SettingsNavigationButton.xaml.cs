using Calvelix.Controls.DesignSystem.ListItems.ListItemRegular;

namespace Calvelix.Settings.Views;

/// <summary>
/// Interaction logic for SettingsNavigationButton.xaml
/// </summary>
public partial class SettingsNavigationButton : ListItemRegularButton
{
	public SettingsNavigationButton()
	{
		// Loads the XAML, whose root must name the same base type, ListItemRegularButton.
		InitializeComponent();
	}
}
