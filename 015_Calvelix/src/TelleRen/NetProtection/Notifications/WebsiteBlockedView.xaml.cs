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
    }
}
