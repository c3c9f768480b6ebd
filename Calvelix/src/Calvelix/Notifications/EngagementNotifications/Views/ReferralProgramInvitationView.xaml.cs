/*
 * Code-behind for a WPF UserControl whose parameterless constructor does nothing beyond what the
 * base UserControl constructor does.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Notifications.EngagementNotifications.Views
{
    /// <summary>
    /// Interaction logic for ReferralProgramInvitationView.xaml
    /// </summary>
    public partial class ReferralProgramInvitationView : UserControl
    {
        public ReferralProgramInvitationView()
        {
        }
    }
}
