using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding
{
  /// <summary>
  /// Interaction logic for OkCheckLogo.xaml
  /// </summary>
  public partial class OkCheckLogo : UserControl
  {
    /// <summary>
    /// Loads the picture from OkCheckLogo.xaml; without this call the control shows nothing.
    /// </summary>
    public OkCheckLogo() => InitializeComponent();
  }
}
