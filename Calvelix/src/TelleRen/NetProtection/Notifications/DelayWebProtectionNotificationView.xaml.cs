using System.Windows;
using Calvelix.Common.Notifications.CustomNotifications.Views;
using Calvelix.Domain.Antivirus;

namespace TelleRen.NetProtection.Notifications
{
    /// <summary>
    /// Interaction logic for DelayWebProtectionNotificationView.xaml
    /// </summary>
    public partial class DelayWebProtectionNotificationView : CustomNotificationBase
    {
        public DelayWebProtectionNotificationView()
        {
            // Builds the controls declared in XAML; code that uses them must come after.
            InitializeComponent();
        }

        /// <summary>
        /// Each option button carries its PauseOptions value in Tag: DelayWebProtection takes a
        /// parameter, which the naming conventions cannot pass.
        /// </summary>
        private async void OnDelayClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is DelayWebProtectionNotificationViewModel viewModel)
            {
                await viewModel.DelayWebProtection((PauseOptions)((FrameworkElement)sender).Tag);
            }
        }

        /// <summary>
        /// The close button carries the view model's CloseAction (a Func&lt;Task&gt;) in Tag.
        /// </summary>
        private async void OnActionClick(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)sender).Tag is Func<Task> action)
            {
                await action();
            }
        }
    }
}
