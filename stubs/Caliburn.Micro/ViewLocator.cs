// Stand-in for Caliburn.Micro's WPF package (ViewLocator, ViewModelLocator, AssemblySource), which
// NuGet does not serve here. Views and view models are paired by name, as Caliburn.Micro does:
// Ns.ViewModels.FooViewModel <-> Ns.Views.FooView (or Ns.FooView beside it), looked up in the
// assemblies of AssemblySource and the model's (or view's) own assembly.
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    public static class AssemblySource
    {
        public static readonly IObservableCollection<Assembly> Instance = new BindableCollection<Assembly>();

        internal static Type FindType(IEnumerable<string> fullNames, Assembly ownAssembly)
        {
            var assemblies = Instance.Append(ownAssembly).Distinct().ToList();
            foreach (var name in fullNames)
            {
                foreach (var assembly in assemblies)
                {
                    var type = assembly.GetType(name, false);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The namespace with each segment named from renamed to to, then the namespace itself:
        /// "A.ViewModels.B" gives "A.Views.B" and "A.ViewModels.B".
        /// </summary>
        internal static IEnumerable<string> SwapNamespace(string ns, string from, string to)
        {
            var parts = (ns ?? string.Empty).Split('.');
            var swapped = string.Join(".", parts.Select(p => p == from ? to : p));
            return new[] { swapped, ns ?? string.Empty }.Distinct();
        }

        internal static string Join(string ns, string name) => string.IsNullOrEmpty(ns) ? name : ns + "." + name;
    }

    public static class ViewLocator
    {
        private const string ModelSuffix = "ViewModel";

        /// <summary>
        /// FooViewModel gives the type FooView (FooPageViewModel also FooPage); with a context,
        /// Foo.{context}. Null when no such type exists.
        /// </summary>
        public static Type LocateTypeForModelType(Type modelType, DependencyObject displayLocation, object context)
        {
            var name = StripArity(modelType.Name);
            if (!name.EndsWith(ModelSuffix, StringComparison.Ordinal))
            {
                return null;
            }

            var stem = name.Substring(0, name.Length - ModelSuffix.Length);
            var viewNames = context != null
                ? new[] { stem + "." + context }
                : stem.EndsWith("Page", StringComparison.Ordinal) ? new[] { stem, stem + "View" } : new[] { stem + "View" };

            var candidates = AssemblySource.SwapNamespace(modelType.Namespace, "ViewModels", "Views")
                .SelectMany(ns => viewNames.Select(view => AssemblySource.Join(ns, view)));
            var viewType = AssemblySource.FindType(candidates, modelType.Assembly);
            return viewType != null && typeof(UIElement).IsAssignableFrom(viewType) ? viewType : null;
        }

        /// <summary>
        /// Reuses the view that the model already holds (not a window); otherwise creates its view.
        /// A model with no view gets a text saying so, as Caliburn.Micro shows.
        /// </summary>
        public static UIElement LocateForModel(object model, DependencyObject displayLocation, object context)
        {
            if (model is IViewAware viewAware && viewAware.GetView(context) is UIElement cached && cached is not Window)
            {
                return cached;
            }

            var viewType = LocateTypeForModelType(model.GetType(), displayLocation, context);
            if (viewType == null || viewType.IsAbstract)
            {
                return new TextBlock { Text = $"Cannot find view for {model.GetType()}." };
            }

            var view = (UIElement)Activator.CreateInstance(viewType);
            InitializeComponent(view);
            return view;
        }

        /// <summary>
        /// Runs the view's generated InitializeComponent, if it has one (it does nothing the second
        /// time).
        /// </summary>
        public static void InitializeComponent(object element)
        {
            element?.GetType()
                .GetMethod("InitializeComponent", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null)
                ?.Invoke(element, null);
        }

        internal static string StripArity(string name)
        {
            var tick = name.IndexOf('`');
            return tick < 0 ? name : name.Substring(0, tick);
        }
    }

    public static class ViewModelLocator
    {
        private const string ViewSuffix = "View";

        /// <summary>
        /// The view's DataContext if it has one; otherwise the model named after the view
        /// (Ns.Views.FooView gives Ns.ViewModels.FooViewModel), resolved through IoC. Null when
        /// there is no such model.
        /// </summary>
        public static object LocateForView(object view)
        {
            if (view == null)
            {
                return null;
            }

            if (view is FrameworkElement { DataContext: not null } element)
            {
                return element.DataContext;
            }

            var viewType = view.GetType();
            var name = ViewLocator.StripArity(viewType.Name);
            var stem = name.EndsWith(ViewSuffix, StringComparison.Ordinal) ? name.Substring(0, name.Length - ViewSuffix.Length) : name;

            var candidates = AssemblySource.SwapNamespace(viewType.Namespace, "Views", "ViewModels")
                .Select(ns => AssemblySource.Join(ns, stem + "ViewModel"));
            var modelType = AssemblySource.FindType(candidates, viewType.Assembly);
            return modelType == null ? null : IoC.GetInstance(modelType, null);
        }
    }
}
