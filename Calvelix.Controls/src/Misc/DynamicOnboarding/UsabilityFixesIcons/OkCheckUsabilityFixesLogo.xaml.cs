/*
 * A WPF user control whose visual content is declared only in its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding.UsabilityFixesIcons
{
  /// <summary>
  /// Interaction logic for OkCheckUsabilityFixesLogo.xaml
  /// </summary>
  public partial class OkCheckUsabilityFixesLogo : UserControl
  {
    /// <summary>
    /// Loads the declared content; skipping this call leaves the control blank.
    /// </summary>
    public OkCheckUsabilityFixesLogo() => InitializeComponent();
  }
}
