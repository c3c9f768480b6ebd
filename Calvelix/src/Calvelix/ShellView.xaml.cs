/*
 * Code-behind for the main shell window. It sets the default size before InitializeComponent,
 * hooks window events to the ShellViewModel in DataContext, and turns closing into a hide request.
 * From initialization until close it listens to AppSingleInstance.BringToFront to show, restore,
 * activate and, if needed, reposition the window. The chrome buttons change WindowState and report
 * analytics through the view model. Topmost is set at construction and cleared once the window has
 * loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.Utilities;
using System.Linq;
using System.ComponentModel;
using Calvelix.Domain.Settings;

namespace Calvelix
{
    public partial class ShellView
    {
        /// <summary>
        /// Null until the first StateChanged, so the first change is always reported. After that it
        /// holds whether the previous state was anything other than minimized.
        /// </summary>
        private bool? _isLastStateOpen;

        public ShellView()
        {
            SubscribeToEvents();
            SetWindowSize();

            InitializeComponent();

            // Stays true only until the Loaded handler in SubscribeToEvents resets it.
            Topmost = true;
        }

        public void ShowShellWindow(object sender, EventArgs e)
        {
            // The work is queued on the UI thread, so this handler can be invoked from any thread.
            Execute.BeginOnUIThread(() =>
            {
                ShowInTaskbar = true;
                Show();

                if (WindowState == WindowState.Minimized)
                {
                    WindowState = WindowState.Normal;
                }

                Activate();

                // When this returns false, it supplies replacement coordinates and the window is
                // placed there manually; otherwise the startup location is set to centered.
                if (!ShellViewModel.CheckIfCoordsOnScreen(Left, Top, Width, out var newCoordinates))
                {
                    Left = newCoordinates.X;
                    Top = newCoordinates.Y;
                    WindowStartupLocation = WindowStartupLocation.Manual;
                }
                else
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            });
        }

        private void OnShellWindowInitialized(object sender, EventArgs e)
        {
            // Paired with the unsubscribe in OnShellWindowClosed.
            AppSingleInstance.BringToFront += ShowShellWindow;
        }

        private void OnShellWindowClosed(object sender, EventArgs e)
        {
            AppSingleInstance.BringToFront -= ShowShellWindow;
        }

        private void SetWindowSize()
        {
            // The default size is also the minimum, so the window cannot shrink below it. Y gives
            // the height and X the width.
            MinHeight = Height = UserSettings.DefaultWindowSize.Y;
            MinWidth = Width = UserSettings.DefaultWindowSize.X;
        }

        private void OnShellWindowClosing(object sender, CancelEventArgs e)
        {
            // Closing is always cancelled, and the view model is asked to hide instead. If
            // DataContext is not a ShellViewModel, the window simply stays open.
            e.Cancel = true;
            var model = DataContext as ShellViewModel;
            model?.OnApplicationHideRequested().Forget();
        }

        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MinimizeWindow(object sender, RoutedEventArgs e)
        {
            TriggerAnalyticsEvent("Window", "Minimize");

            WindowState = WindowState.Minimized;
        }

        private void RestoreWindow(object sender, RoutedEventArgs e)
        {
            TriggerAnalyticsEvent("Window", "Restore");

            WindowState = WindowState.Normal;
        }

        private void MaximizeWindow(object sender, RoutedEventArgs e)
        {
            TriggerAnalyticsEvent("Window", "Maximize");

            WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// label defaults to null. Nothing happens when DataContext is not a ShellViewModel.
        /// </summary>
        private void TriggerAnalyticsEvent(string category, string action, string label = null)
        {
            (DataContext as ShellViewModel)?.TriggerAnalyticsEvent(category, action, label);
        }

        private void SubscribeToEvents()
        {
            Loaded += (sender, e) =>
            {
                Topmost = false;
            };

            IsVisibleChanged += (sender, e) =>
            {
                // Applies only before load. With the /noShow argument, the window starts minimized
                // and hidden.
                if (!IsLoaded && ShouldStartInTray())
                {
                    WindowState = WindowState.Minimized;
                    Visibility = Visibility.Hidden;
                }
            };

            StateChanged += (sender, e) =>
            {
                var model = DataContext as ShellViewModel;
                if (model == null)
                {
                    return;
                }

                var isWindowOpen = WindowState != WindowState.Minimized;
                // A nullable comparison, so null against true counts as a change. A second
                // minimized event in a row (false, false) triggers nothing.
                if (isWindowOpen != _isLastStateOpen)
                {
                    model.TriggerWindowStateChangeEvent(isWindowOpen);
                }
                _isLastStateOpen = isWindowOpen;
                // Unlike the change event above, this runs on every state change.
                model.StateChanged(this).Forget();
            };

            // The view model keeps the size, position and maximized state for the next start.
            SizeChanged += (sender, e) => (DataContext as ShellViewModel)?.SizeChanged(e).Forget();
            LocationChanged += (sender, e) => (DataContext as ShellViewModel)?.LocationChanged(this).Forget();

            MouseEnter += (sender, e) =>
            {
                (DataContext as ShellViewModel)?.TriggerMouseEnteredEvent();
            };

            Activated += (sender, e) =>
            {
                (DataContext as ShellViewModel)?.TriggerAppFocusedEvent();
            };

            Deactivated += (sender, e) =>
            {
                (DataContext as ShellViewModel)?.TriggerAppFocusLostEvent();
            };
        }

        private static bool ShouldStartInTray()
        {
            // Exact, case-sensitive match against every argument, including element 0, the
            // executable path.
            return Environment.GetCommandLineArgs().Contains("/noShow");
        }

        private void TopBarOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window while the left button is held on the top bar.
            DragMove();
        }
    }
}
