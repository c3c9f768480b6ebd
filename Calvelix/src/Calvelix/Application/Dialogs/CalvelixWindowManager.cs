/*
 * Extends the Caliburn.Micro window manager so that screens are shown as dialogs owned by the main
 * window, tracked in a list whose last entry is the one on top. ShowDialogWindow marks the screen
 * being opened, and the EnsureWindow override recognises that model to hide the previous top
 * dialog, set the owner, register the new dialog and raise the overlay message. While the main
 * window is minimised or hidden, requests are queued as window-less entries, which ShowLastDialog
 * opens once the main window is restored or becomes visible. Closing a dialog removes it and
 * reveals the one beneath it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Calvelix.Dialogs;
using Calvelix.Dialogs.Messages;
using Calvelix.TrayPopUp.Messages;

namespace Calvelix.Application.Dialogs
{
    public class CalvelixWindowManager : WindowManager, IDialogWindowManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly List<DialogWindow> _dialogs = new();
        /// <summary>
        /// Resolved on first use, by which point the main window exists; resolving also subscribes,
        /// once, to the main window's state and visibility events.
        /// </summary>
        private readonly Lazy<Window> _mainWindow;

        /// <summary>
        /// Set just before ShowWindowAsync and checked in EnsureWindow, so only windows created for
        /// this screen are treated as managed dialogs; it is cleared once consumed.
        /// </summary>
        private Screen _currentlyOpeningModalScreen;

        public CalvelixWindowManager(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _mainWindow = new Lazy<Window>(GetMainWindow, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public async Task ShowDialogWindow(Screen screen)
        {
            await Execute.OnUIThreadAsync(async () =>
            {
                // If the main window is not loaded yet, the request is dropped.
                if (System.Windows.Application.Current.MainWindow?.IsLoaded == true)
                {
                    await _eventAggregator.PublishOnUIThreadAsync(new DialogOpenedMessage());

                    if (IsAppInvisible())
                    {
                        // Replaces any earlier queued entry for the same screen, so a screen is
                        // queued at most once; an entry that already has a live window is kept.
                        _dialogs.RemoveAll(d => !d.IsWindowInitialized() && d.IsOfScreen(screen));
                        _dialogs.Add(new DialogWindow(screen));
                        return;
                    }

                    // A screen that is already tracked is brought to the top instead of getting a
                    // second window.
                    var dialog = _dialogs.FirstOrDefault(d => d.IsOfScreen(screen));
                    if (dialog != null)
                    {
                        PushToFront(dialog);
                        return;
                    }

                    _currentlyOpeningModalScreen = screen;
                    await ShowWindowAsync(screen);
                }
            });
        }

        private bool IsAppInvisible()
        {
            return _mainWindow.Value.WindowState == WindowState.Minimized ||
                   _mainWindow.Value.Visibility != Visibility.Visible;
        }

        public bool IsDialogOpen(string description)
        {
            return _dialogs.Any(d => d.IsDescriptionEqual(description));
        }

        public Task CloseDialogWindow(string description)
        {
            return CloseDialogWindow(x => x.IsDescriptionEqual(description));
        }

        public Task CloseDialogWindow<T>() where T : Screen
        {
            return CloseDialogWindow(x => x.IsScreenOfType<T>());
        }

        private async Task CloseDialogWindow(Func<DialogWindow, bool> shouldClose)
        {
            var dialogsToClose = _dialogs.Where(shouldClose).ToList();

            foreach (var openedDialog in dialogsToClose)
            {
                await openedDialog.Close();
            }
        }

        protected override Window EnsureWindow(object model, object view, bool isDialog)
        {
            var window = base.EnsureWindow(model, view, isDialog);

            // Windows created for any other model pass through unchanged.
            if (_currentlyOpeningModalScreen != model)
            {
                return window;
            }

            // Hides the current top dialog before the new one is added, so only the last entry in
            // the list is visible.
            HideLastDialog();

            window.Owner = _mainWindow.Value;

            var dialogWindow = new DialogWindow(_currentlyOpeningModalScreen, window);
            _dialogs.Add(dialogWindow);
            NotifyShowOverlay(true);

            dialogWindow.Closed += OnDialogClosed;
            // The new dialog starts hidden or minimised if the main window currently is.
            SynchronizeWindowStateWithOwner(window);
            _currentlyOpeningModalScreen = null;

            return window;
        }

        private void NotifyShowOverlay(bool isShow)
        {
            _eventAggregator.PublishOnUIThreadAsync(new ShowOverlayMessage(isShow));
        }

        private void PushToFront(DialogWindow dialog)
        {
            // The dialog came from the list, so Last() cannot fail here; if it is already on top,
            // nothing changes, otherwise it is moved to the end and shown.
            if (_dialogs.Last() == dialog)
            {
                return;
            }

            HideLastDialog();
            _dialogs.Remove(dialog);
            _dialogs.Add(dialog);
            ShowLastDialog();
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

        private async void ShowLastDialog()
        {
            var lastDialog = _dialogs.LastOrDefault();

            if (lastDialog == null)
            {
                return;
            }

            // A queued entry has no window yet, so it is removed and reopened through
            // ShowDialogWindow, which creates its real window via EnsureWindow.
            if (lastDialog.IsWindowInitialized())
            {
                lastDialog.Show();
            }
            else
            {
                _dialogs.Remove(lastDialog);
                await ShowDialogWindow(lastDialog.Screen);
            }
        }

        private static void SynchronizeWindowStateWithOwner(Window window)
        {
            window.Visibility = window.Owner.Visibility;

            if (!window.Owner.IsVisible || window.Owner.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Minimized;
            }
        }

        private Window GetMainWindow()
        {
            Window mainWindow = System.Windows.Application.Current?.MainWindow;

            if (mainWindow != null)
            {
                mainWindow.StateChanged += OnMainWindowStateChanged;
                mainWindow.IsVisibleChanged += OnMainWindowVisibilityChanged;
            }

            return mainWindow;
        }

        private void OnDialogClosed(DialogWindow closedDialog)
        {
            closedDialog.Closed -= OnDialogClosed;
            // Removes every entry for the closed screen, including a queued duplicate.
            _dialogs.RemoveAll(closedDialog.HasSameScreen);
            ShowLastDialog();

            // The overlay is hidden only when no remaining dialog shares the closed dialog's
            // owner.
            if (_dialogs.All(d => !closedDialog.BelongsToSameOwner(d)))
            {
                NotifyShowOverlay(false);
            }

            closedDialog.Owner.Focus();

            if (closedDialog.Owner.WindowState == WindowState.Minimized)
            {
                closedDialog.Owner.WindowState = WindowState.Normal;
            }
        }

        private void OnMainWindowStateChanged(object sender, System.EventArgs args)
        {
            var mainWindow = sender as Window;

            if (mainWindow == null)
            {
                return;
            }

            // Minimising the main window minimises every window it owns; any other state change
            // re-shows the top dialog.
            if (mainWindow.WindowState == WindowState.Minimized)
            {
                MinimizeOwnedWindows(mainWindow);
                return;
            }

            ShowLastDialog();
        }

        private void OnMainWindowVisibilityChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            if (_mainWindow.Value.IsVisible)
            {
                ShowLastDialog();
            }
        }

        private static void MinimizeOwnedWindows(Window owner)
        {
            foreach (Window window in owner.OwnedWindows)
            {
                window.WindowState = WindowState.Minimized;
            }
        }
    }
}
