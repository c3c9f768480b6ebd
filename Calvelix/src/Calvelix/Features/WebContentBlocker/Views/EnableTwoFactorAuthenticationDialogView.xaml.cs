using System.Windows;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Views;

namespace Calvelix.Features.WebContentBlocker.Views;

public partial class EnableTwoFactorAuthenticationDialogView : DialogBase
{
    public EnableTwoFactorAuthenticationDialogView()
    {
    }

    /// <summary>
    /// The close button runs the model's CloseAction, a Func&lt;Task&gt; that the naming conventions
    /// cannot call.
    /// </summary>
    private async void OnCloseClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is DialogViewModel viewModel)
        {
            await viewModel.CloseAction();
        }
    }
}
