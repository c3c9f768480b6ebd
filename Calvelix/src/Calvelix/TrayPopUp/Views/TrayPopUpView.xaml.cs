/*
 * Ties the tray popup's visibility to its view model's Caliburn lifecycle: opening shows the
 * popup, activates the view model, then places the popup at the cursor, and hiding deactivates it.
 * A DialogOpened message closes the popup, and Quit collapses it before asking the view model to
 * quit.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Hardcodet.Wpf.TaskbarNotification;
using Calvelix.Common.Notifications.Dialogs.Messages;
using Calvelix.Notifications;
using Calvelix.TrayPopUp.Extensions;
using Calvelix.TrayPopUp.ViewModels;

namespace Calvelix.TrayPopUp.Views;

public partial class TrayPopUpView : TaskbarIcon, IHandle<DialogOpened>
{
    public TrayPopUpView()
    {
        DataContext = ViewModelLocator.LocateForView(this);
        InitializeComponent();
        TrayPopupOpen += async (_, _) =>
        {
            TrayPopup.Visibility = Visibility.Visible;
            await ActivateTrayPopUp();
        };
        // This also fires when the popup is shown, so the early return in DeactivateTrayPopUp
        // skips the visible case.
        TrayPopup.IsVisibleChanged += async (_, args) => await DeactivateTrayPopUp((bool)args.NewValue);
    }

    public Task HandleAsync(DialogOpened message, CancellationToken cancellationToken)
    {
        TrayPopupResolved.IsOpen = false;

        return Task.CompletedTask;
    }

    private async Task ActivateTrayPopUp()
    {
        if (DataContext is not IActivate deactivate)
        {
            return;
        }

        await deactivate.ActivateAsync(CancellationToken.None);
        // Positioning waits until activation has finished.
        TrayPopupResolved.PositionPopupToMouseCursor();
    }

    private async Task DeactivateTrayPopUp(bool isVisible)
    {
        if (isVisible)
        {
            return;
        }

        if (DataContext is IDeactivate deactivate)
        {
            // Passing false deactivates the view model without closing it.
            await deactivate.DeactivateAsync(false);
        }
    }

    private void Minimize(object sender, RoutedEventArgs its)
    {
        Root.TrayPopup.Visibility = Visibility.Collapsed;
    }

    private async void Quit(object sender, RoutedEventArgs its)
    {
        // Collapsing the popup also triggers deactivation through IsVisibleChanged.
        Root.TrayPopup.Visibility = Visibility.Collapsed;
        if (DataContext is TrayPopUpViewModel trayPopUp)
        {
            await trayPopUp.Quit();
        }
    }
}
