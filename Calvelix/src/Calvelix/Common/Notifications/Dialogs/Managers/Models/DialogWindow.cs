/*
 * Wraps a Caliburn.Micro Screen and, optionally, the WPF Window that shows it, so dialogs can be
 * matched by owner, screen, type, description or id, and hidden, shown or closed. The window
 * constructor subscribes to the dialog's Closed, IsVisibleChanged and Activated events and to the
 * owner's Closing, LocationChanged and SizeChanged events. All of these except the two closing
 * events recenter the dialog over its owner. When the dialog window closes, every handler is
 * removed and the public Closed event is raised with this wrapper.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Caliburn.Micro;
using System.Threading.Tasks;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Application.Processes.Strategies;

namespace Calvelix.Common.Notifications.Dialogs.Managers.Models;

public class DialogWindow
{
    private readonly Window _window;

    /// <summary>
    /// The window's Owner must already be set, because its events are subscribed here.
    /// </summary>
    public DialogWindow(Screen screen, Window window)
    {
        Screen = screen;
        _window = window;
        _window.Closed += OnWindowClosed;
        _window.IsVisibleChanged += OnWindowIsVisibleChanged;
        _window.Activated += OnWindowActivated;
        Owner.Closing += OnOwnerWindowClosing;
        Owner.LocationChanged += OnOwnerLocationChanged;
        Owner.SizeChanged += OnOwnerSizeChanged;
    }

    /// <summary>
    /// With no window, Hide and Show do nothing and Owner is null, but matching by screen still
    /// works.
    /// </summary>
    public DialogWindow(Screen screen)
    {
        Screen = screen;
    }

    public event Action<DialogWindow> Closed;

    public Screen Screen { get; }

    /// <summary>
    /// Read live from the window on each access, so it follows any later owner change.
    /// </summary>
    public Window Owner => _window?.Owner;

    public bool BelongsToSameOwner(DialogWindow other)
    {
        // Two screen-only wrappers both have a null Owner, so they count as sharing an owner.
        return Owner == other.Owner;
    }

    public bool HasSameScreen(DialogWindow other)
    {
        return IsOfScreen(other.Screen);
    }

    public bool IsOfScreen(Screen screen)
    {
        return Screen.Equals(screen);
    }

    public bool IsScreenOfType<T>() where T : Screen
    {
        // The type must match exactly, so a subclass of T gives false.
        return Screen.GetType() == typeof(T);
    }

    public bool IsWindowInitialized()
    {
        return _window != null;
    }

    public void Hide()
    {
        if (!IsWindowInitialized())
        {
            return;
        }

        _window.Hide();
        // Hiding also drops the taskbar entry. Show restores it, leaves the minimized state and
        // recenters.
        _window.ShowInTaskbar = false;
    }

    public void Show()
    {
        if (!IsWindowInitialized())
        {
            return;
        }

        _window.Show();
        _window.ShowInTaskbar = true;
        _window.WindowState = WindowState.Normal;
        ChangePositionToOwner();
    }

    public async Task Close()
    {
        // Closing goes through the screen's TryCloseAsync, which lets the screen decline, and does
        // not touch the window directly.
        await Screen.TryCloseAsync();
    }

    public bool IsDescriptionEqual(string description)
    {
        // Two distinct GenericDialogViewModel types are accepted here, and only the ViewModels one
        // is matched by id below.
        return Screen switch
        {
            GenericDialogViewModel genericDialogViewModel => genericDialogViewModel.Description == description,
            ViewModels.GenericDialogViewModel genericDialogViewModel => genericDialogViewModel.Description ==
                                                                        description,
            _ => false
        };
    }

    public bool IsIdEqual(string dialogId)
    {
        return Screen is ViewModels.GenericDialogViewModel dialogViewModel && dialogViewModel.DialogId == dialogId;
    }

    private void OnOwnerLocationChanged(object sender, EventArgs e)
    {
        ChangePositionToOwner();
    }

    private void OnWindowClosed(object sender, EventArgs e)
    {
        // Handlers are removed before Closed is raised, so listeners see a fully detached wrapper.
        _window.Closed -= OnWindowClosed;
        _window.IsVisibleChanged -= OnWindowIsVisibleChanged;
        _window.Activated -= OnWindowActivated;
        Owner.Closing -= OnOwnerWindowClosing;
        Owner.LocationChanged -= OnOwnerLocationChanged;
        Owner.SizeChanged -= OnOwnerSizeChanged;
        Closed?.Invoke(this);
    }

    private void OnWindowIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if ((bool)e.NewValue)
        {
            ChangePositionToOwner();
        }
    }

    private void OnOwnerSizeChanged(object sender, SizeChangedEventArgs e)
    {
        ChangePositionToOwner();
    }

    private void OnWindowActivated(object sender, EventArgs e)
    {
        ChangePositionToOwner();
    }

    private void CenterWindowToOwner()
    {
        if (!IsWindowInitialized() || Owner is null || !_window.IsVisible)
        {
            return;
        }

        System.Drawing.Rectangle ownerRect = GetOwnerRectangle();
        // For example, an owner at Top 100 and 600 high with a 200-high dialog gives 100 + 300 -
        // 100 = 300.
        _window.Top = ownerRect.Top + (Owner.ActualHeight / 2) - (_window.ActualHeight / 2);
        _window.Left = ownerRect.Left + (Owner.ActualWidth / 2) - (_window.ActualWidth / 2);
    }

    private System.Drawing.Rectangle GetOwnerRectangle()
    {
        // For a maximized owner, Left and Top may not give its on-screen position, so the native
        // window rectangle is used instead.
        if (Owner.WindowState == WindowState.Maximized)
        {
            return GetOwnerScreenRect();
        }

        // The int casts truncate fractional device-independent coordinates.
        return new System.Drawing.Rectangle((int)Owner.Left, (int)Owner.Top, (int)Owner.ActualWidth,
            (int)Owner.ActualHeight);
    }

    private System.Drawing.Rectangle GetOwnerScreenRect()
    {
        IntPtr handle = new System.Windows.Interop.WindowInteropHelper(Owner).Handle;
        ApplicationWindowNativeMethods.GetWindowRectExt(handle, out System.Drawing.Rectangle lpRect);
        return lpRect;
    }

    private void ChangePositionToOwner()
    {
        // Before load the dialog's size is unknown, so the first placement is left to CenterOwner.
        if (!_window.IsLoaded)
        {
            _window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            return;
        }

        CenterWindowToOwner();
    }

    private static void OnOwnerWindowClosing(object sender, CancelEventArgs e)
    {
        // The owner cannot close while this dialog stays subscribed.
        e.Cancel = true;
    }
}
