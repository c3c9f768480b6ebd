/*
 * Desktop code-behind whose constructor only loads the XAML content through InitializeComponent.
 */
#region
using Calvelix.Controls.Input;
#endregion
namespace Calvelix.Settings.Views.Vpn;

public partial class KillSwitchView
{
  public KillSwitchView()
  {
    InitializeComponent();
  }
}
