/*
 * Desktop code-behind for the VPN settings view. Once the view has loaded, it scrolls the setting
 * named by the view model's VpnSettingOnFocus into view, and None or any unmapped value leaves the
 * scroll position as it is.
 */
#region
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Calvelix.Controls.DesignSystem.ListItems.ListItemRegular;
using Calvelix.Home;
using Calvelix.Settings.ViewModels.Vpn;
#endregion
namespace Calvelix.Settings.Views.Vpn;

public partial class VpnSettingsView
{
  public VpnSettingsView()
  {
    InitializeComponent();
    Loaded += OnLoaded;
  }

  private void OnLoaded(object sender, RoutedEventArgs e)
  {
    // If the DataContext is not a VpnSettingsViewModel there is no focus target, so the method
    // does nothing.
    if (DataContext is not VpnSettingsViewModel vpnSettingsViewModel)
      return;

    var element = vpnSettingsViewModel.VpnSettingOnFocus switch
    {
      VpnSetting.None => (FrameworkElement)null,
      VpnSetting.AutoConnect => AutoConnect,
      VpnSetting.CleanWeb => CleanWeb,
      VpnSetting.KillSwitch => KillSwitch,
      VpnSetting.IpRotator => IpRotator,
      VpnSetting.NoBorders => NoBorders,
      VpnSetting.InvisibleOnLan => InvisibleOnLan,
      _ => null
    };

    if (element != null)
    {
      // The rectangle starts at the element's own origin and covers its full rendered size, so
      // BringIntoView asks the scrolling parents to show the whole element.
      var elementSize = new Rect(new Size(element.ActualWidth, element.ActualHeight));
      // Invoked at Loaded dispatcher priority, so work queued at a higher priority, such as
      // layout, is handled before the scroll request.
      Dispatcher.Invoke(() => { element.BringIntoView(elementSize); }, DispatcherPriority.Loaded);
    }
  }
}
