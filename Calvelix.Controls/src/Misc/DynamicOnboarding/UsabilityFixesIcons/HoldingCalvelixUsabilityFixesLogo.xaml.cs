/*
 * A WPF user control with no code of its own; its XAML defines everything shown.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding.UsabilityFixesIcons
{
  /// <summary>
  /// Interaction logic for HoldingCalvelixUsabilityFixesLogo.xaml
  /// </summary>
  public partial class HoldingCalvelixUsabilityFixesLogo : UserControl
  {
    /// <summary>
    /// Builds the control's visuals from its XAML when it is constructed.
    /// </summary>
    public HoldingCalvelixUsabilityFixesLogo() => InitializeComponent();
  }
}
