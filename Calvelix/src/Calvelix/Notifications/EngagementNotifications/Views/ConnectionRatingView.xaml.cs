/*
 * Code-behind for a WPF UserControl whose parameterless constructor adds no work to the base
 * UserControl constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Notifications.EngagementNotifications.Views
{
    /// <summary>
    /// Interaction logic for ConnectionRatingView.xaml
    /// </summary>
    public partial class ConnectionRatingView : UserControl
    {
        public ConnectionRatingView()
        {
        }
    }
}
