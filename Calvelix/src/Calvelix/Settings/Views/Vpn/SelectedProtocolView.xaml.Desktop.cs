/*
 * Desktop code-behind for the selected protocol view, with an empty constructor.
 */
#region
using Calvelix.Controls.Input;
#endregion
namespace Calvelix.Settings.Views.Vpn;

public partial class SelectedProtocolView
{
  public SelectedProtocolView()
  {
  }
}
