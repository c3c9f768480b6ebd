/*
 * Extension helpers for WPF elements: reading file paths from a drop, walking the visual tree up
 * or down by type, finding an element's position inside an ancestor and measuring a TextBlock's
 * text. Each method stands alone and they share no state. The tree walkers use VisualTreeHelper,
 * so they only see elements that are part of the visual tree.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.Extensions
{
    public static class UIExtensions
    {
        public static string[] ExtractDragAndDropPaths(this DragEventArgs args)
        {
            // Returns null when the drag carries no data or no file-drop format.
            return (string[])args.Data?.GetData(DataFormats.FileDrop);
        }

        /// <summary>
        /// Depth-first, pre-order walk: matching children are added in visiting order and their own
        /// subtrees are still searched, so nested matches are all collected.
        /// </summary>
        public static void FindChildrenOfType<T>(this DependencyObject depObj, ICollection<T> children) where T : DependencyObject
        {
            if (depObj == null) return;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child is T visualChild)
                {
                    children.Add(visualChild);
                }

                FindChildrenOfType(child, children);
            }
        }

        /// <summary>
        /// Checks ancestors only, starting at the direct parent, so depObj itself is never returned
        /// even when it is a T; null means the root was reached without a match.
        /// </summary>
        public static T FindParentOfType<T>(this DependencyObject depObj) where T : class
        {
            DependencyObject parent = depObj;

            while (parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent);
                if (parent is T parentOfType)
                    return parentOfType;
            }

            return null;
        }
        
        /// <summary>
        /// Gives the element's top-left corner in the ancestor's coordinates; TransformToAncestor
        /// throws if ancestor is not an ancestor of element.
        /// </summary>
        public static Point GetRelativePoint(this FrameworkElement element, Visual ancestor)
        {
            return element.TransformToAncestor(ancestor).
                           Transform(new Point(0, 0));
        }
        
        /// <summary>
        /// Measures the text as one left-to-right layout with no maximum width, so the result
        /// ignores wrapping and trimming set on the TextBlock.
        /// </summary>
        public static Size GetTextSize(this TextBlock textBlock)
        {
            // The brush does not affect size; PixelsPerDip comes from the element's DPI so the
            // measurement matches the screen it renders on.
            var model = new FormattedText(textBlock.Text, 
                                          System.Globalization.CultureInfo.CurrentCulture, 
                                          FlowDirection.LeftToRight,
                                          new Typeface(textBlock.FontFamily, 
                                                       textBlock.FontStyle,
                                                       textBlock.FontWeight, 
                                                       textBlock.FontStretch), textBlock.FontSize, 
                                          Brushes.Black, 
                                          VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);
            
            return new Size(model.Width, model.Height);
        }
    }
}
