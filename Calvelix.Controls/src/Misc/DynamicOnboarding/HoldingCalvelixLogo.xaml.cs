using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding
{
  /// <summary>
  /// Interaction logic for HoldingCalvelixLogo.xaml
  /// </summary>
  public partial class HoldingCalvelixLogo : UserControl
  {
    /// <summary>
    /// Loads the picture from HoldingCalvelixLogo.xaml; without this call the control stays empty.
    /// </summary>
    public HoldingCalvelixLogo() => InitializeComponent();
  }
}
