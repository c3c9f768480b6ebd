using System.Windows;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.NetProtection.Notifications
{
    /// <summary>
    /// Interaction logic for AddWebsiteToExclusionsRequestedView.xaml
    /// </summary>
    public partial class AddWebsiteToExclusionsRequestedView : CustomNotificationBase
    {
        public AddWebsiteToExclusionsRequestedView()
        {
            // Loads the layout from the paired XAML; without it the notification shows nothing.
            InitializeComponent();
        }

        /// <summary>
        /// Each button carries one of the view model's actions (a Func&lt;Task&gt;) in Tag, which
        /// the naming conventions cannot call.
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
