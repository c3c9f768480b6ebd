/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Calvelix.Features.WebContentBlocker.BannerNotifications;

public partial class WebContentBlockerInvitationBannerNotificationView : UserControl
{
    public WebContentBlockerInvitationBannerNotificationView()
    {
        InitializeComponent();
    }
}
