// Stand-in for the Hardcodet.NotifyIcon.Wpf package (TaskbarIcon), which NuGet does not serve
// here. The real control puts an icon in the Windows notification area through the shell; this
// one makes no shell call and shows no tray icon. What the code uses it for works as WPF popups:
// ShowCustomBalloon shows the given element in a popup at the bottom-right of the work area (with
// the given animation) and closes it after the timeout, CloseBalloon closes it, TrayPopup is held
// in a popup (TrayPopupResolved) that shares the icon's DataContext, and Dispose closes both.
// Nothing here raises TrayPopupOpen: only a click on the shell's tray icon does.
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://www.hardcodet.net/taskbar", "Hardcodet.Wpf.TaskbarNotification")]

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public static readonly DependencyProperty TrayPopupProperty = DependencyProperty.Register(
            nameof(TrayPopup), typeof(UIElement), typeof(TaskbarIcon), new PropertyMetadata(null, OnTrayPopupChanged));

        public static readonly RoutedEvent TrayPopupOpenEvent = EventManager.RegisterRoutedEvent(
            nameof(TrayPopupOpen), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TaskbarIcon));

        private DispatcherTimer _balloonCloseTimer;

        public event RoutedEventHandler TrayPopupOpen
        {
            add => AddHandler(TrayPopupOpenEvent, value);
            remove => RemoveHandler(TrayPopupOpenEvent, value);
        }

        public UIElement TrayPopup
        {
            get => (UIElement)GetValue(TrayPopupProperty);
            set => SetValue(TrayPopupProperty, value);
        }

        /// <summary>
        /// The popup that holds TrayPopup (TrayPopup itself when it is a popup).
        /// </summary>
        public Popup TrayPopupResolved { get; private set; }

        /// <summary>
        /// The popup of the balloon being shown, or null.
        /// </summary>
        public Popup CustomBalloon { get; private set; }

        public bool IsDisposed { get; private set; }

        public void ShowCustomBalloon(UIElement balloon, PopupAnimation animation, int? timeout)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => ShowCustomBalloon(balloon, animation, timeout));
                return;
            }

            if (balloon == null)
            {
                throw new ArgumentNullException(nameof(balloon));
            }

            if (IsDisposed)
            {
                return;
            }

            CloseBalloon();

            var workArea = SystemParameters.WorkArea;
            CustomBalloon = new Popup
            {
                AllowsTransparency = true,
                PopupAnimation = animation,
                Placement = PlacementMode.AbsolutePoint,
                HorizontalOffset = workArea.Right,
                VerticalOffset = workArea.Bottom,
                StaysOpen = true,
                Child = balloon
            };
            CustomBalloon.IsOpen = true;

            if (timeout.HasValue)
            {
                _balloonCloseTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(timeout.Value), DispatcherPriority.Normal, (_, _) => CloseBalloon(), Dispatcher);
                _balloonCloseTimer.Start();
            }
        }

        public void CloseBalloon()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(CloseBalloon);
                return;
            }

            _balloonCloseTimer?.Stop();
            _balloonCloseTimer = null;

            var popup = CustomBalloon;
            CustomBalloon = null;
            if (popup != null)
            {
                popup.IsOpen = false;
                popup.Child = null;
            }
        }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            CloseBalloon();
            if (TrayPopupResolved != null)
            {
                TrayPopupResolved.IsOpen = false;
            }
        }

        private static void OnTrayPopupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var icon = (TaskbarIcon)d;
            if (icon.TrayPopupResolved != null && icon.TrayPopupResolved != e.OldValue)
            {
                icon.TrayPopupResolved.Child = null;
            }

            if (e.NewValue is not UIElement element)
            {
                icon.TrayPopupResolved = null;
                return;
            }

            var popup = element as Popup ?? new Popup
            {
                AllowsTransparency = true,
                Placement = PlacementMode.MousePoint,
                StaysOpen = false,
                Child = element
            };
            if (popup.ReadLocalValue(DataContextProperty) == DependencyProperty.UnsetValue)
            {
                popup.SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = icon });
            }

            icon.TrayPopupResolved = popup;
        }
    }
}
