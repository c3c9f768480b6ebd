// Stand-in for Caliburn.Micro's WPF package (XamlPlatformProvider), which NuGet does not serve
// here. Caliburn.Micro.Core calls through PlatformProvider.Current for the UI thread (Execute,
// PublishOnUIThreadAsync), for view loading (ViewAware) and for closing a screen's window
// (Screen.TryCloseAsync); this provider does that with the WPF dispatcher and windows.
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    internal class XamlPlatformProvider : IPlatformProvider
    {
        private readonly Dispatcher _dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        public bool InDesignMode => DesignerProperties.GetIsInDesignMode(new DependencyObject());

        public bool PropertyChangeNotificationsOnUIThread => true;

        public void BeginOnUIThread(System.Action action)
        {
            _dispatcher.BeginInvoke(action);
        }

        public Task OnUIThreadAsync(Func<Task> action)
        {
            return _dispatcher.CheckAccess() ? action() : _dispatcher.InvokeAsync(action).Task.Unwrap();
        }

        public void OnUIThread(System.Action action)
        {
            if (_dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                _dispatcher.Invoke(action);
            }
        }

        public object GetFirstNonGeneratedView(object view)
        {
            return View.GetFirstNonGeneratedView(view);
        }

        public void ExecuteOnFirstLoad(object view, Action<object> handler)
        {
            if (view is not FrameworkElement element)
            {
                return;
            }

            if (element.IsLoaded)
            {
                handler(element);
                return;
            }

            RoutedEventHandler loaded = null;
            loaded = (_, _) =>
            {
                element.Loaded -= loaded;
                handler(element);
            };
            element.Loaded += loaded;
        }

        public void ExecuteOnLayoutUpdated(object view, Action<object> handler)
        {
            if (view is not FrameworkElement element)
            {
                return;
            }

            EventHandler updated = null;
            updated = (_, _) =>
            {
                element.LayoutUpdated -= updated;
                handler(element);
            };
            element.LayoutUpdated += updated;
        }

        /// <summary>
        /// Closes the window that holds one of the model's views; with a dialog result the dialog
        /// is ended with it. A model with no view in a window is left as it is.
        /// </summary>
        public Func<CancellationToken, Task> GetViewCloseAction(object viewModel, ICollection<object> views, bool? dialogResult)
        {
            foreach (var view in views)
            {
                var window = view as Window ?? (view is DependencyObject element ? Window.GetWindow(element) : null);
                if (window == null)
                {
                    continue;
                }

                return _ =>
                {
                    if (dialogResult.HasValue && WindowManager.IsShownAsDialog(window))
                    {
                        window.DialogResult = dialogResult;
                    }
                    else
                    {
                        window.Close();
                    }

                    return Task.CompletedTask;
                };
            }

            return _ => Task.CompletedTask;
        }
    }
}
