using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding
{
  /// <summary>
  /// Interaction logic for StrongLogo.xaml
  /// </summary>
  public partial class StrongLogo : UserControl
  {
    /// <summary>
    /// Loads the picture from StrongLogo.xaml; without this call the control stays empty.
    /// </summary>
    public StrongLogo() => InitializeComponent();
  }
}
