/*
 * WPF helpers. They read dropped file paths from a drag event, collect every visual descendant of
 * a type, place an element relative to an ancestor, and measure a text block's text.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Utilities
{
    public static class UIExtensions
    {
        /// <summary>
        /// Returns null when the event has no data or no file-drop entry. The cast throws if the
        /// entry is not a string array.
        /// </summary>
        public static IEnumerable<string> ExtractDragAndDropPaths(this DragEventArgs args) =>
            (string[]) args.Data?.GetData(DataFormats.FileDrop);

        public static void FindChildrenOfType<T>(this DependencyObject depObj, ICollection<T> children)
            where T : DependencyObject
        {
            if (depObj == null)
            {
                return;
            }


            // Depth-first: each matching child is added before its own descendants. Recursion also
            // goes through children that don't match. depObj itself is never added.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child is T requestedType)
                {
                    children.Add(requestedType);
                }

                FindChildrenOfType(child, children);
            }
        }

        /// <summary>
        /// Maps the element's top-left corner into the ancestor's coordinates. TransformToAncestor
        /// throws if the ancestor is not really an ancestor of the element.
        /// </summary>
        public static Point GetRelativePoint(this FrameworkElement element, Visual ancestor) =>
            element.TransformToAncestor(ancestor).Transform(new Point(0, 0));

        public static Size GetTextSize(this TextBlock textBlock)
        {
            // The text is measured with the block's font settings and no width limit, so no
            // wrapping is applied and padding is ignored. The brush has no effect on the size.
            var formattedText = new FormattedText(textBlock.Text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch),
                textBlock.FontSize,
                Brushes.Black,
                new NumberSubstitution());

            return new Size(formattedText.Width, formattedText.Height);
        }
    }
}
