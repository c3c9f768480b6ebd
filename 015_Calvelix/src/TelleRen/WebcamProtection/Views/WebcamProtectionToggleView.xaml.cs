using System.Windows;
using System.Windows.Controls;

namespace TelleRen.WebcamProtection.Views;

public partial class WebcamProtectionToggleView : UserControl
{
	/// <summary>
	/// Initializes a new instance of the <see cref="WebcamProtectionToggleView" /> class.
	/// </summary>
	public WebcamProtectionToggleView()
	{
	}
}
