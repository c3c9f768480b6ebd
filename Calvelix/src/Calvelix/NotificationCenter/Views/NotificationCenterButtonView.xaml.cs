/*
 * Code-behind for the notification center button; InitializeComponent loads its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.NotificationCenter.Views;

public partial class NotificationCenterButtonView : UserControl
{
    public NotificationCenterButtonView()
    {
        InitializeComponent();
    }
}
