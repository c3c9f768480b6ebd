/*
 * Code-behind whose constructor only loads the XAML content through InitializeComponent.
 */
#region
using System.Windows.Controls;
#endregion
namespace Calvelix.Settings.Views.Vpn;

public partial class AutoConnectView : UserControl
{
  public AutoConnectView()
  {
    InitializeComponent();
  }
}
