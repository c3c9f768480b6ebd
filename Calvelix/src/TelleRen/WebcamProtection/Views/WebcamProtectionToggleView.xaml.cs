using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TelleRen.Settings.ViewModels;

namespace TelleRen.WebcamProtection.Views;

public partial class WebcamProtectionToggleView : UserControl
{
	/// <summary>
	/// Initializes a new instance of the <see cref="WebcamProtectionToggleView" /> class.
	/// </summary>
	public WebcamProtectionToggleView()
	{
	}

	/// <summary>
	/// ToggleWebcamProtection takes the new state, which the naming conventions cannot pass.
	/// </summary>
	private async void OnToggleClick(object sender, RoutedEventArgs e)
	{
		if (DataContext is WebcamProtectionToggleViewModel viewModel)
		{
			await viewModel.ToggleWebcamProtection(((ToggleButton)sender).IsChecked == true);
		}
	}
}
