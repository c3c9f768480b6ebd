// Stand-in for Caliburn.Micro's WPF package (IWindowManager, WindowManager), which NuGet does not
// serve here. A window is made from the model's view (ViewLocator), bound to the model
// (ViewModelBinder), titled from its DisplayName, and tied to the model's life cycle: showing
// activates the model, closing the window deactivates and closes it, closing the model closes the
// window, and a model that guards its closing can keep the window open.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Caliburn.Micro
{
    /// <summary>
    /// Unlike Caliburn.Micro's IWindowManager, this one has no ShowPopupAsync.
    /// </summary>
    public interface IWindowManager
    {
        Task<bool?> ShowDialogAsync(object rootModel, object context = null, IDictionary<string, object> settings = null);

        Task ShowWindowAsync(object rootModel, object context = null, IDictionary<string, object> settings = null);
    }

    public class WindowManager : IWindowManager
    {
        private static readonly DependencyProperty IsDialogProperty =
            DependencyProperty.RegisterAttached("IsDialog", typeof(bool), typeof(WindowManager), new PropertyMetadata(false));

        internal static bool IsShownAsDialog(Window window) => (bool)window.GetValue(IsDialogProperty);

        public virtual async Task<bool?> ShowDialogAsync(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            var window = await CreateWindowAsync(rootModel, true, context, settings);
            window.SetValue(IsDialogProperty, true);
            return window.ShowDialog();
        }

        public virtual async Task ShowWindowAsync(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            var window = await CreateWindowAsync(rootModel, false, context, settings);
            window.Show();
        }

        protected virtual async Task<Window> CreateWindowAsync(object rootModel, bool isDialog, object context, IDictionary<string, object> settings)
        {
            var window = EnsureWindow(rootModel, ViewLocator.LocateForModel(rootModel, null, context), isDialog);
            ViewModelBinder.Bind(rootModel, window, context);
            BindTitle(window, Window.TitleProperty, window.Title, rootModel);
            ApplySettings(window, settings);

            var conductor = new WindowConductor(rootModel, window);
            await conductor.InitialiseAsync();
            return window;
        }

        protected virtual async Task<Page> CreatePageAsync(object rootModel, object context, IDictionary<string, object> settings)
        {
            var view = ViewLocator.LocateForModel(rootModel, null, context);
            var page = view as Page;
            if (page == null)
            {
                page = new Page { Content = view };
                page.SetValue(View.IsGeneratedProperty, true);
            }

            ViewModelBinder.Bind(rootModel, page, context);
            BindTitle(page, Page.TitleProperty, page.Title, rootModel);
            ApplySettings(page, settings);

            if (rootModel is IActivate activator)
            {
                await activator.ActivateAsync(CancellationToken.None);
            }

            if (rootModel is IDeactivate deactivatable)
            {
                page.Unloaded += async (_, _) => await deactivatable.DeactivateAsync(true, CancellationToken.None);
            }

            return page;
        }

        /// <summary>
        /// A view that is no window is placed in a new window, centred on the active window of the
        /// application (or its main window), else on the screen.
        /// </summary>
        protected virtual Window EnsureWindow(object model, object view, bool isDialog)
        {
            var window = view as Window;
            var owner = InferOwnerOf(window);
            if (window == null)
            {
                window = new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
                window.SetValue(View.IsGeneratedProperty, true);
                if (owner != null)
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    window.Owner = owner;
                }
                else
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }
            else if (owner != null && isDialog)
            {
                window.Owner = owner;
            }

            return window;
        }

        private static Window InferOwnerOf(Window window)
        {
            var application = Application.Current;
            if (application == null)
            {
                return null;
            }

            var active = application.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
            active ??= application.MainWindow != null && PresentationSource.FromVisual(application.MainWindow) != null
                ? application.MainWindow
                : null;
            return active == window ? null : active;
        }

        private static void BindTitle(FrameworkElement view, DependencyProperty titleProperty, string title, object rootModel)
        {
            if (string.IsNullOrEmpty(title) && rootModel is IHaveDisplayName && BindingOperations.GetBindingBase(view, titleProperty) == null)
            {
                view.SetBinding(titleProperty, new Binding(nameof(IHaveDisplayName.DisplayName)) { Mode = BindingMode.TwoWay });
            }
        }

        /// <summary>
        /// Each setting names a public property of the window or page and the value it gets.
        /// </summary>
        private static void ApplySettings(object target, IDictionary<string, object> settings)
        {
            if (settings == null)
            {
                return;
            }

            foreach (var pair in settings)
            {
                target.GetType().GetProperty(pair.Key)?.SetValue(target, pair.Value, null);
            }
        }

        private sealed class WindowConductor
        {
            private readonly object _model;
            private readonly Window _view;
            private bool _deactivatingFromView;
            private bool _deactivateFromViewModel;
            private bool _actuallyClosing;

            public WindowConductor(object model, Window view)
            {
                _model = model;
                _view = view;
            }

            public async Task InitialiseAsync()
            {
                if (_model is IActivate activator)
                {
                    await activator.ActivateAsync(CancellationToken.None);
                }

                if (_model is IDeactivate deactivatable)
                {
                    _view.Closed += Closed;
                    deactivatable.Deactivated += Deactivated;
                }

                if (_model is IGuardClose)
                {
                    _view.Closing += Closing;
                }
            }

            private async void Closed(object sender, EventArgs e)
            {
                _view.Closed -= Closed;
                _view.Closing -= Closing;
                if (_deactivateFromViewModel)
                {
                    return;
                }

                _deactivatingFromView = true;
                await ((IDeactivate)_model).DeactivateAsync(true, CancellationToken.None);
                _deactivatingFromView = false;
            }

            private Task Deactivated(object sender, DeactivationEventArgs e)
            {
                if (!e.WasClosed)
                {
                    return Task.CompletedTask;
                }

                ((IDeactivate)_model).Deactivated -= Deactivated;
                if (_deactivatingFromView)
                {
                    return Task.CompletedTask;
                }

                _deactivateFromViewModel = true;
                _actuallyClosing = true;
                _view.Close();
                _actuallyClosing = false;
                _deactivateFromViewModel = false;
                return Task.CompletedTask;
            }

            private async void Closing(object sender, CancelEventArgs e)
            {
                // A dialog result set before the guard runs is not restored when the model allows
                // the close; Caliburn.Micro keeps it and sets it again.
                if (e.Cancel || _actuallyClosing)
                {
                    return;
                }

                // The window stays open until the model says it may close; it is closed again then.
                e.Cancel = true;
                if (!await ((IGuardClose)_model).CanCloseAsync(CancellationToken.None))
                {
                    return;
                }

                _actuallyClosing = true;
                _view.Close();
                _actuallyClosing = false;
            }
        }
    }
}
