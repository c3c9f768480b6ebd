using System.Windows;
using Calvelix.Common.Notifications.Dialogs.Views;

namespace Calvelix.Common.Notifications.Testing.Dialogs;

public partial class TestDialogView : DialogBase
{
    /// <summary>
    /// Each button carries one of the view model's actions (a Func&lt;Task&gt;) in Tag, which the
    /// naming conventions cannot call.
    /// </summary>
    private async void OnActionClick(object sender, RoutedEventArgs e)
    {
        if (((FrameworkElement)sender).Tag is Func<Task> action)
        {
            await action();
        }
    }
}
