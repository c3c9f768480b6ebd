/*
 * Keeps the main window's modal dialogs in an ordered list whose last entry is the dialog meant to
 * be on screen, and routes every show, close and main-window change through that list.
 * ShowDialogWindow does one of three things with a screen: it queues it without a window while the
 * main window is minimized or hidden, it brings an existing entry forward, or it marks the screen
 * as pending and opens it through ShowWindowAsync. The EnsureWindow override then recognises the
 * pending screen, makes the main window its owner and records it. Closing a dialog, or restoring
 * or showing the main window, makes the new last entry visible, creating its window if it was only
 * queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Navigation;
using Caliburn.Micro;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Managers.Models;
using Calvelix.Dialogs.Messages;
using Calvelix.Application.Utilities;
using Calvelix.Utilities;
using Calvelix.Common.Notifications.Dialogs.Messages;

namespace Calvelix.Common.Notifications.Dialogs.Managers
{
    public class CalvelixWindowManager : WindowManager, IDialogWindowManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IUserInterfaceThreadExecutor _uiThreadExecutor;
        /// <summary>
        /// Earlier entries are either hidden or only queued without a window.
        /// </summary>
        private readonly List<DialogWindow> _dialogs = new List<DialogWindow>();
        /// <summary>
        /// Resolving this also attaches the state and visibility handlers; the Lazy keeps its first
        /// result, so they are attached at most once.
        /// </summary>
        private readonly Lazy<Window> _mainWindow;
        /// <summary>
        /// Set just before ShowWindowAsync and cleared in EnsureWindow, so EnsureWindow can tell a
        /// tracked dialog's window from any other window.
        /// </summary>
        private Screen _currentlyOpeningModalScreen;

        public CalvelixWindowManager(IEventAggregator eventAggregator, IUserInterfaceThreadExecutor uiThreadExecutor)
        {
            _eventAggregator = eventAggregator;
            _uiThreadExecutor = uiThreadExecutor;
            _mainWindow = new(GetMainWindow);
        }

        /// <summary>
        /// Removes the last screen from the caller's list, so the list passed in is changed. The
        /// rest are queued in order and the removed one is shown, ending up last. For A, B, C: A
        /// and B are queued and C opens on top.
        /// </summary>
        public async Task ShowDialogWindows(ProductType productType, IList<Screen> screens)
        {
            await _uiThreadExecutor.ExecuteAsync(async () =>
            {
                if (screens == null || !screens.Any())
                {
                    return;
                }

                // Get the latest dialog
                var lastScreen = screens.Last();
                screens.RemoveAt(screens.Count - 1);

                foreach (var screen in screens)
                {
                    EnqueueDialog(screen);
                }

                await ShowDialogWindow(lastScreen);
            });
        }

        public async Task ShowDialogWindow(ProductType productType, Screen screen)
        {
            await ShowDialogWindow(screen);
        }

        public bool IsDialogOpen(string description)
        {
            return _dialogs.Any(a => a.IsDescriptionEqual(description));
        }

        public Task CloseDialogWindow(string description)
        {
            return CloseDialogWindow(a => a.IsDescriptionEqual(description));
        }

        public Task CloseDialogWindowById(string dialogId)
        {
            return CloseDialogWindow(a => a.IsIdEqual(dialogId));
        }

        public Task CloseDialogWindow<T>() where T : Screen
        {
            return CloseDialogWindow(a => a.IsScreenOfType<T>());
        }

        /// <summary>
        /// With a NavigationWindow as main window the model becomes a page navigated to; otherwise
        /// a non-dialog window is created and shown without blocking.
        /// </summary>
        public override async Task ShowWindowAsync(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            NavigationWindow navWindow = null;
            if (System.Windows.Application.Current?.MainWindow != null)
            {
                navWindow = System.Windows.Application.Current.MainWindow as NavigationWindow;
            }

            if (navWindow != null)
            {
                var page = await CreatePageAsync(rootModel, context, settings);
                navWindow.Navigate(page);
            }
            else
            {
                var window = await CreateWindowAsync(rootModel, false, context, settings);
                window.Show();
            }
        }

        protected override Window EnsureWindow(object model, object view, bool isDialog)
        {
            var window = base.EnsureWindow(model, view, isDialog);

            // Windows for any model other than the pending screen pass through untracked.
            if (_currentlyOpeningModalScreen != model)
            {
                return window;
            }

            // The current top dialog is hidden before the new entry is added, since afterwards the
            // last entry would be the new one.
            HideLastDialog();

            window.Owner = _mainWindow.Value;
            var dialog = new DialogWindow(_currentlyOpeningModalScreen, window);
            _dialogs.Add(dialog);
            NotifyShowOverlay(true);
            dialog.Closed += OnDialogClosed;
            SynchronizeWindowStateWithOwner(window);
            // Clearing the marker keeps later windows from being taken for this dialog.
            _currentlyOpeningModalScreen = null;

            return window;
        }

        /// <summary>
        /// Queued entries hold only the screen; DequeueAndShow creates their window once they
        /// become last. Nothing is queued before a main window exists.
        /// </summary>
        private void EnqueueDialog(Screen screen)
        {
            if (!IsAppLoaded())
            {
                return;
            }

            var dialog = new DialogWindow(screen);
            _dialogs.Add(dialog);
        }

        private async Task ShowDialogWindow(Screen screen)
        {
            await Execute.OnUIThreadAsync(async () =>
            {
                if (IsAppLoaded())
                {
                    var dialog = new DialogWindow(screen);
                    await _eventAggregator.PublishOnUIThreadAsync(new DialogOpened(dialog));

                    // The dialog is only queued here; the main window's state and visibility
                    // handlers open it once the main window is shown again.
                    if (IsAppInvisible())
                    {
                        _dialogs.Add(dialog);
                        return;
                    }

                    // A screen that already has an entry is moved forward instead of getting a
                    // second window.
                    var linkedDialog = _dialogs.FirstOrDefault(a => a.IsOfScreen(screen));
                    if (linkedDialog != null)
                    {
                        await PushToFront(linkedDialog);
                        return;
                    }

                    _currentlyOpeningModalScreen = screen;
                    await ShowWindowAsync(screen);
                }
            });
        }

        private static bool IsAppLoaded()
        {
            return System.Windows.Application.Current?.MainWindow != null;
        }

        private bool IsAppInvisible()
        {
            return _mainWindow.Value.WindowState == WindowState.Minimized || _mainWindow.Value.Visibility != Visibility.Visible;
        }

        /// <summary>
        /// Copying the matches to a list keeps the loop independent of changes made to _dialogs
        /// while dialogs close.
        /// </summary>
        private async Task CloseDialogWindow(Func<DialogWindow, bool> shouldClose)
        {
            await Execute.OnUIThreadAsync(async () =>
            {
                var closeableDialogWindows = _dialogs.Where(shouldClose).ToList();
                foreach (var closeableDialogWindow in closeableDialogWindows)
                {
                    await closeableDialogWindow.Close();
                }
            });
        }

        private void NotifyShowOverlay(bool showOverlay)
        {
            _ = _eventAggregator.PublishOnUIThreadAsync(new ShowOverlayMessage(showOverlay));
        }

        /// <summary>
        /// A dialog that is already last only needs work if it was queued without a window;
        /// otherwise the current top is hidden, the entry moved to the end and shown.
        /// </summary>
        private async Task PushToFront(DialogWindow dialog)
        {
            if (_dialogs.Last() == dialog)
            {
                if (!dialog.IsWindowInitialized())
                {
                    await DequeueAndShow(dialog);
                }

                return;
            }

            HideLastDialog();

            _dialogs.Remove(dialog);
            _dialogs.Add(dialog);
            await ShowLastDialog();
        }

        private void HideLastDialog()
        {
            var lastDialog = _dialogs.LastOrDefault();
            if (lastDialog == null || !lastDialog.IsWindowInitialized())
            {
                return;
            }

            lastDialog.Hide();
        }

        private async Task ShowLastDialog()
        {
            var lastDialog = _dialogs.LastOrDefault();
            if (lastDialog == null)
            {
                return;
            }

            if (!lastDialog.IsWindowInitialized())
            {
                await DequeueAndShow(lastDialog);
                return;
            }

            lastDialog.Show();
        }

        /// <summary>
        /// Removing the entry first keeps ShowDialogWindow from finding it as existing and
        /// returning to PushToFront, which would loop; the new window is recorded again through
        /// EnsureWindow.
        /// </summary>
        private async Task DequeueAndShow(DialogWindow dialog)
        {
            _dialogs.Remove(dialog);
            await ShowDialogWindow(ProductType.General, dialog.Screen);
        }

        /// <summary>
        /// A dialog opened while its owner is hidden or minimized takes the same state, so it does
        /// not appear alone on screen.
        /// </summary>
        private static void SynchronizeWindowStateWithOwner(Window window)
        {
            window.Visibility = window.Owner.Visibility;
            if (!window.Owner.IsVisible || window.Owner.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Returns null without attaching handlers when there is no main window yet.
        /// </summary>
        private Window GetMainWindow()
        {
            var mainWindow = System.Windows.Application.Current?.MainWindow;
            if (mainWindow == null)
            {
                return mainWindow;
            }

            mainWindow.StateChanged += OnMainWindowStateChanged;
            mainWindow.IsVisibleChanged += OnMainWindowVisibilityChanged;
            return mainWindow;
        }

        /// <summary>
        /// Removes every entry for the closed dialog's screen, then shows the new last entry. The
        /// overlay is hidden and LastDialogClosedMessage published only when no remaining entry
        /// shares the closed dialog's owner. The owner then gets focus and is restored if
        /// minimized.
        /// </summary>
        private void OnDialogClosed(DialogWindow closedDialog)
        {
            closedDialog.Closed -= OnDialogClosed;

            _dialogs.RemoveAll(closedDialog.HasSameScreen);
            ShowLastDialog().Forget();

            if (_dialogs.All(a => closedDialog.BelongsToSameOwner(a) == false))
            {
                _ = _eventAggregator.PublishOnUIThreadAsync(new LastDialogClosedMessage(closedDialog));
                NotifyShowOverlay(false);
            }

            closedDialog.Owner.Focus();

            if (closedDialog.Owner.WindowState == WindowState.Minimized)
            {
                closedDialog.Owner.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// Minimizing the main window minimizes every window it owns; any other state change shows
        /// the last dialog, opening it first if it was queued.
        /// </summary>
        private void OnMainWindowStateChanged(object sender, EventArgs e)
        {
            if (!(sender is Window mainWindow))
            {
                return;
            }

            if (mainWindow.WindowState == WindowState.Minimized)
            {
                MinimizeOwnedWindows(mainWindow);
                return;
            }

            ShowLastDialog().Forget();
        }

        private void OnMainWindowVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becoming visible shows the last dialog, so dialogs queued while the main window was
            // hidden appear then.
            if(_mainWindow.Value.IsVisible) ShowLastDialog().Forget();
        }

        private static void MinimizeOwnedWindows(Window window)
        {
            foreach (Window ownedWindow in window.OwnedWindows)
            {
                ownedWindow.WindowState = WindowState.Minimized;
            }
        }
    }
}
