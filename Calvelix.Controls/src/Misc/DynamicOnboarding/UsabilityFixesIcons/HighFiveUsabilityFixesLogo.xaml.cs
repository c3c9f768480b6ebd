/*
 * A WPF user control whose content comes entirely from its paired XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding.UsabilityFixesIcons
{
  /// <summary>
  /// Interaction logic for HighFiveUsabilityFixesLogo.xaml
  /// </summary>
  public partial class HighFiveUsabilityFixesLogo : UserControl
  {
    /// <summary>
    /// Loads that XAML; without this call the control stays empty.
    /// </summary>
    public HighFiveUsabilityFixesLogo() => InitializeComponent();
  }
}
