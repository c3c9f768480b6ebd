using System.Windows.Controls;

namespace Calvelix.Settings.Views;

public partial class EmailScamCheckerSettingsView : UserControl
{
	public EmailScamCheckerSettingsView()
	{
		// Builds the control from its XAML.
		InitializeComponent();
	}
}
