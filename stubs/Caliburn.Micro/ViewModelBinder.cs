// Stand-in for Caliburn.Micro's WPF package (ViewModelBinder and its naming conventions), which
// NuGet does not serve here. Bind sets the model as the view's DataContext, attaches the view to
// the model (IViewAware) and binds the view's named elements by convention, once per view:
// - a button or menu item named after a public parameterless method, instance or static, calls
//   it when clicked (awaiting a returned Task); a Can{Name} property, if any, drives its IsEnabled;
// - an element named after a public property binds its main property to it: a ContentControl
//   shows the child model's view (View.Model) or the value, an ItemsControl its ItemsSource (with
//   a view per item), a TextBox/TextBlock its Text, a ToggleButton IsChecked, anything else its
//   DataContext. An element whose property already has a binding is left alone.
using System.Collections;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public static class ViewModelBinder
    {
        private static readonly DependencyProperty ConventionsAppliedProperty =
            DependencyProperty.RegisterAttached("ConventionsApplied", typeof(bool), typeof(ViewModelBinder), new PropertyMetadata(false));

        public static void Bind(object viewModel, DependencyObject view, object context)
        {
            if (view is FrameworkElement frameworkElement)
            {
                frameworkElement.DataContext = viewModel;
            }

            if (viewModel is IViewAware viewAware)
            {
                viewAware.AttachView(view, context);
            }

            if (View.GetFirstNonGeneratedView(view) is not FrameworkElement element || (bool)element.GetValue(ConventionsAppliedProperty))
            {
                return;
            }

            var modelType = viewModel.GetType();
            foreach (var named in GetNamedElements(element))
            {
                if (!BindAction(element, named, modelType, viewModel))
                {
                    BindProperty(named, modelType);
                }
            }

            element.SetValue(ConventionsAppliedProperty, true);
        }

        /// <summary>
        /// Named elements of the view's own markup: the walk does not enter another view (a
        /// UserControl or Window below the root).
        /// </summary>
        private static IEnumerable<FrameworkElement> GetNamedElements(FrameworkElement root)
        {
            var pending = new Stack<DependencyObject>();
            pending.Push(root);
            while (pending.Count > 0)
            {
                var current = pending.Pop();
                foreach (var child in LogicalTreeHelper.GetChildren(current).OfType<DependencyObject>())
                {
                    if (child is FrameworkElement childElement && !string.IsNullOrEmpty(childElement.Name))
                    {
                        yield return childElement;
                    }

                    if (child is not UserControl && child is not Window)
                    {
                        pending.Push(child);
                    }
                }
            }
        }

        private static bool BindAction(FrameworkElement root, FrameworkElement element, Type modelType, object viewModel)
        {
            RoutedEvent click = element switch
            {
                ButtonBase => ButtonBase.ClickEvent,
                MenuItem => MenuItem.ClickEvent,
                _ => null
            };
            var method = modelType.GetMethod(element.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static, null, Type.EmptyTypes, null);
            if (click == null || method == null)
            {
                return false;
            }

            var guard = modelType.GetProperty("Can" + element.Name, BindingFlags.Public | BindingFlags.Instance);
            if (guard != null && guard.PropertyType == typeof(bool) && BindingOperations.GetBindingBase(element, UIElement.IsEnabledProperty) == null)
            {
                element.SetBinding(UIElement.IsEnabledProperty, new Binding(guard.Name) { Mode = BindingMode.OneWay });
            }

            element.AddHandler(click, new RoutedEventHandler(async (_, _) =>
            {
                var target = root.DataContext ?? viewModel;
                var targetMethod = target.GetType().GetMethod(method.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static, null, Type.EmptyTypes, null);
                if (targetMethod?.Invoke(target, null) is Task task)
                {
                    await task;
                }
            }));
            return true;
        }

        private static void BindProperty(FrameworkElement element, Type modelType)
        {
            var property = modelType.GetProperty(element.Name, BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
            {
                return;
            }

            var isSimple = IsSimple(property.PropertyType);
            var twoWay = property.CanWrite && property.GetSetMethod() != null;
            switch (element)
            {
                case ItemsControl items:
                    if (SetBinding(items, ItemsControl.ItemsSourceProperty, property.Name, BindingMode.OneWay)
                        && items.ItemTemplate == null && items.ItemTemplateSelector == null && string.IsNullOrEmpty(items.DisplayMemberPath)
                        && !IsSimple(GetItemType(property.PropertyType)))
                    {
                        items.ItemTemplate = CreateItemTemplate();
                    }

                    break;
                case ToggleButton toggle:
                    SetBinding(toggle, ToggleButton.IsCheckedProperty, property.Name, twoWay ? BindingMode.TwoWay : BindingMode.OneWay);
                    break;
                case ButtonBase button:
                    SetBinding(button, ContentControl.ContentProperty, property.Name, BindingMode.OneWay);
                    break;
                case ContentControl content:
                    if (content.Content is DependencyObject)
                    {
                        break;
                    }

                    var useViewModel = !isSimple && content.ContentTemplate == null && content.ContentTemplateSelector == null;
                    SetBinding(content, useViewModel ? View.ModelProperty : ContentControl.ContentProperty, property.Name, BindingMode.OneWay);
                    break;
                case TextBox textBox:
                    SetBinding(textBox, TextBox.TextProperty, property.Name, twoWay ? BindingMode.TwoWay : BindingMode.OneWay);
                    break;
                case TextBlock textBlock:
                    SetBinding(textBlock, TextBlock.TextProperty, property.Name, BindingMode.OneWay);
                    break;
                default:
                    SetBinding(element, FrameworkElement.DataContextProperty, property.Name, BindingMode.OneWay);
                    break;
            }
        }

        private static bool SetBinding(FrameworkElement element, DependencyProperty target, string path, BindingMode mode)
        {
            if (BindingOperations.GetBindingBase(element, target) != null)
            {
                return false;
            }

            element.SetBinding(target, new Binding(path)
            {
                Mode = mode,
                UpdateSourceTrigger = mode == BindingMode.TwoWay ? UpdateSourceTrigger.PropertyChanged : UpdateSourceTrigger.Default
            });
            return true;
        }

        /// <summary>
        /// Each item is shown by a ContentControl whose View.Model is the item.
        /// </summary>
        private static DataTemplate CreateItemTemplate()
        {
            var factory = new FrameworkElementFactory(typeof(ContentControl));
            factory.SetBinding(View.ModelProperty, new Binding());
            factory.SetValue(Control.IsTabStopProperty, false);
            return new DataTemplate { VisualTree = factory };
        }

        private static bool IsSimple(Type type)
        {
            return type != null && (type.IsValueType || type == typeof(string));
        }

        private static Type GetItemType(Type collectionType)
        {
            var enumerable = collectionType.IsGenericType && collectionType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? collectionType
                : collectionType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0] ?? (typeof(IEnumerable).IsAssignableFrom(collectionType) ? null : collectionType);
        }
    }
}
