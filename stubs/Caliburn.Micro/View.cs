// Stand-in for Caliburn.Micro's WPF package (View attached properties), which NuGet does not serve
// here. View.Model on a ContentControl locates the view for the model, binds it and shows it as the
// control's content: this is how a ContentControl named after a child view model property
// (x:Name="ActiveItem") shows that model's view.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]

namespace Caliburn.Micro
{
    public static class View
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.RegisterAttached("Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        /// <summary>
        /// Marks a window or page that was made only to hold a view; the view inside is the one
        /// that is bound and attached to the model.
        /// </summary>
        internal static readonly DependencyProperty IsGeneratedProperty =
            DependencyProperty.RegisterAttached("IsGenerated", typeof(bool), typeof(View), new PropertyMetadata(false));

        public static object GetModel(DependencyObject d) => d.GetValue(ModelProperty);

        public static void SetModel(DependencyObject d, object value) => d.SetValue(ModelProperty, value);

        internal static object GetFirstNonGeneratedView(object view)
        {
            return view is ContentControl host && (bool)host.GetValue(IsGeneratedProperty) ? host.Content : view;
        }

        private static void OnModelChanged(DependencyObject targetLocation, DependencyPropertyChangedEventArgs args)
        {
            if (targetLocation is not ContentControl host || args.OldValue == args.NewValue)
            {
                return;
            }

            if (args.NewValue == null)
            {
                host.Content = null;
                return;
            }

            var view = ViewLocator.LocateForModel(args.NewValue, targetLocation, null);
            ViewModelBinder.Bind(args.NewValue, view, null);

            // A view kept by its model may still sit in the control that showed it before.
            if (view is FrameworkElement { Parent: ContentControl oldHost } && oldHost != host)
            {
                oldHost.Content = null;
            }

            host.Content = view;
        }
    }
}
