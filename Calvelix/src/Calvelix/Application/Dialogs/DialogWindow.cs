/*
 * Wraps a dialog's screen and, once one exists, its window, so the window manager can match, hide,
 * show and close dialogs. Built from a screen alone, it is a queued placeholder: Hide and Show do
 * nothing and Owner is null. Built with a window, it recentres the dialog on its owner whenever
 * the dialog becomes visible or is activated. It also cancels the owner's closing while the dialog
 * is open, and when the window closes it unhooks all of its handlers before raising Closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Caliburn.Micro;
using Calvelix.Application.Processes.Strategies;
using Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Application.Dialogs
{
    public class DialogWindow
    {
        public event Action<DialogWindow> Closed;
        private readonly Window _window;

        public DialogWindow(Screen screen, Window window)
        {
            Screen = screen;
            _window = window;

            _window.Closed += OnWindowClosed;
            _window.IsVisibleChanged += OnWindowIsVisibleChanged;
            _window.Activated += OnWindowActivated;
            // Cancelling the owner's Closing keeps the owner open for as long as this dialog
            // exists; OnWindowClosed removes the handler.
            Owner.Closing += OnOwnerWindowClosing;
        }

        public DialogWindow(Screen screen)
        {
            Screen = screen;
        }

        public Screen Screen { get; }

        public Window Owner => _window?.Owner;

        public bool BelongsToSameOwner(DialogWindow other)
        {
            return Owner == other.Owner;
        }

        public bool HasSameScreen(DialogWindow other)
        {
            return IsOfScreen(other.Screen);
        }

        public bool IsOfScreen(Screen screen)
        {
            // Matching relies on the screen's Equals, which is identity unless the screen type
            // overrides it.
            return Screen.Equals(screen);
        }

        public bool IsScreenOfType<T>() where T : Screen
        {
            // Exact type match, so subclasses of T do not count.
            return Screen.GetType() == typeof(T);
        }

        public bool IsWindowInitialized()
        {
            return _window != null;
        }

        public void Hide()
        {
            if (_window == null)
            {
                return;
            }
            
            // Hiding also removes the taskbar button, and Show puts it back.
            _window.Hide();
            _window.ShowInTaskbar = false;
        }

        public void Show()
        {
            if (_window == null)
            {
                return;
            }

            _window.Show();
            _window.ShowInTaskbar = true;
            // Show restores the normal state and recentres, since the owner may have moved while
            // the dialog was hidden.
            _window.WindowState = WindowState.Normal;
            ChangePositionToOwner();
        }

        public async Task Close()
        {
            // Closing goes through the screen, which may refuse; cleanup happens only when the
            // window's Closed event fires.
            await Screen.TryCloseAsync();
        }

        public bool IsDescriptionEqual(string description)
        {
            // Only generic dialogs carry a description, so any other screen never matches.
            var dialogVM = Screen as GenericDialogViewModel;
            
            if (dialogVM == null)
            {
                return false;
            }

            return dialogVM?.Description == description;
        }
        
        private void OnWindowClosed(object sender, EventArgs e)
        {
            _window.Closed -= OnWindowClosed;
            _window.IsVisibleChanged -= OnWindowIsVisibleChanged;
            _window.Activated -= OnWindowActivated;
            Owner.Closing -= OnOwnerWindowClosing;
            Closed?.Invoke(this);
        }
        
        private void OnWindowIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ChangePositionToOwner();
            }
        }
        
        private void OnWindowActivated(object sender, EventArgs e)
        {
            ChangePositionToOwner();
        }

        private void ChangePositionToOwner()
        {
            var ownerRectangle = GetOwnerRectangle();
            // Owner at Top 100 with height 600, dialog height 200: 100 + (300 - 100) = 300, which
            // puts the dialog's centre on the owner's centre.
            _window.Top = ownerRectangle.Top + ((Owner.ActualHeight / 2) - (_window.ActualHeight / 2));
            _window.Left = ownerRectangle.Left + ((Owner.ActualWidth / 2) - (_window.ActualWidth / 2));
        }

        private Rectangle GetOwnerRectangle()
        {
            // A maximised window's Left and Top hold its restore position, so its actual bounds
            // are read from the native window rectangle instead.
            if (Owner.WindowState != WindowState.Maximized)
            {
                return new Rectangle((int)Owner.Left, (int)Owner.Top, (int)Owner.ActualWidth, (int)Owner.ActualHeight);
            }
            
            return GetOwnerScreenRect();
        }

        private Rectangle GetOwnerScreenRect()
        {
            ApplicationWindowNativeMethods.GetWindowRect(new WindowInteropHelper(Owner).Handle, out var rectangle);
            return rectangle;
        }

        private static void OnOwnerWindowClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }
    }
}
