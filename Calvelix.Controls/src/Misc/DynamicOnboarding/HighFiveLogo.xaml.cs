using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding
{
  /// <summary>
  /// Interaction logic for HighFiveLogo.xaml
  /// </summary>
  public partial class HighFiveLogo : UserControl
  {
    /// <summary>
    /// Loads the picture from HighFiveLogo.xaml; without this call the control shows nothing.
    /// </summary>
    public HighFiveLogo() => InitializeComponent();
  }
}
