/*
 * WPF user control whose constructor loads its XAML-defined content through InitializeComponent.
 */
using System.Windows.Controls;

namespace Calvelix.Features.PublicBetaTesting.Images;

public partial class BetaTestingImage : UserControl
{
	public BetaTestingImage()
	{
		InitializeComponent();
	}
}
