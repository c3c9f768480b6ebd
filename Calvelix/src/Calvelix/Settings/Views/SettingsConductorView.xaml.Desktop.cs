/*
 * Desktop code-behind for the settings conductor view, with an empty constructor.
 */
#region
using System.Windows.Controls;
#endregion
namespace Calvelix.Settings.Views;

public partial class SettingsConductorView : UserControl
{
  public SettingsConductorView()
  {
  }
}
