using System.Windows;
using Calvelix.Common.Notifications.CustomNotifications.Views;

namespace TelleRen.NetProtection.Notifications
{
    /// <summary>
    /// Represents a notification view shown when a website has been blocked.
    /// </summary>
    public partial class WebsiteBlockedView : CustomNotificationBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebsiteBlockedView"/> class.
        /// </summary>
        public WebsiteBlockedView()
        {
            // Loads the XAML layout; named elements are null before this call, so add code after
            // it.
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
