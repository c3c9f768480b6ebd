using System;
using System.Windows;
using System.Windows.Controls;

namespace TelleRen.WinShell.Notifications
{
    /// <summary>
    /// The balloon shown by TrayNotifier; the close button asks the host to close it.
    /// </summary>
    public partial class ScanNotificationView : ContentControl
    {
        public event EventHandler CloseRequested;

        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
