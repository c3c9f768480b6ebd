using System.Windows.Controls;

namespace Calvelix.Common.Notifications.Testing.Views
{
    public partial class TestNotificationTriggerView : UserControl
    {
    }
}
