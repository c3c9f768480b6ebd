using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding.UsabilityFixesIcons
{
  /// <summary>
  /// Interaction logic for StrongUsabilityFixesLogo.xaml
  /// </summary>
  public partial class StrongUsabilityFixesLogo : UserControl
  {
    /// <summary>
    /// Loads the revised strong picture from its XAML; otherwise nothing renders.
    /// </summary>
    public StrongUsabilityFixesLogo() => InitializeComponent();
  }
}
