/*
 * Warning notification whose layout comes from its XAML; behaviour comes from
 * CalvelixNotification.
 */
namespace Calvelix.Controls.Notifications;

public partial class WarningNotification : CalvelixNotification
{
    public WarningNotification() => this.InitializeComponent();
}
