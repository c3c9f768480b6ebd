/*
 * Code-behind for a WPF view whose constructor only calls InitializeComponent to build its
 * XAML-declared elements.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Calvelix.Notifications.EngagementNotifications.Views
{
    public partial class EngagementNotificationsView
    {
        public EngagementNotificationsView()
        {
            InitializeComponent();
        }
    }
}
