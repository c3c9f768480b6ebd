/*
 * Lays out the visible value components of a wrap panel as two equal columns: each item gets half
 * the panel width minus a gap, even-positioned items align left with a right gap, and odd ones
 * align right. Layout reruns when the panel loads, when it resizes, and when a child's visibility
 * changes, so hiding an item shifts the left/right alternation of the items after it rather than
 * leaving a hole.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using Calvelix.Controls.CustomComponents.ValueComponent;

namespace Calvelix.Application.Behaviors
{
    public class CustomWrapPanelAlignmentBehavior : Behavior<FrameworkElement>
    {
        private const int GapBetweenItems = 8;
        private WrapPanel _wrapPanel;

        protected override void OnAttached()
        {
            // Hosts that are not a WrapPanel are ignored, and the handlers are never hooked; the
            // null checks here and in OnDetaching keep the event hookups paired.
            _wrapPanel = AssociatedObject as WrapPanel;

            if (_wrapPanel == null)
            {
                return;
            }

            _wrapPanel.Loaded += OnLoaded;
            _wrapPanel.SizeChanged += OnSizeChanged;
        }

        protected override void OnDetaching()
        {
            if (_wrapPanel == null)
            {
                return;
            }

            _wrapPanel.Loaded -= OnLoaded;
            _wrapPanel.SizeChanged -= OnSizeChanged;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            AlignItems();

            // Visibility handlers are attached only to the children present at load time.
            foreach (var child in _wrapPanel.Children)
            {
                ((FrameworkElement)child).IsVisibleChanged += OnChildIsVisibleChanged;
            }
        }

        // Align items on size change because WrapPanel is not recognizing children width correctly on scaling window
        private void OnSizeChanged(object sender, RoutedEventArgs e)
        {
            AlignItems();
        }

        private void OnChildIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AlignItems();
        }

        private void AlignItems()
        {
            // A zero width means layout has not happened yet; going on would compute (0 - 8) / 2 =
            // -4, which is not a valid Width.
            if (_wrapPanel.ActualWidth == 0)
            {
                return;
            }

            // For a 400-wide panel: (400 - 8) / 2 = 196 per item, so two items plus the 8 gap
            // between them fill the row exactly.
            var width = (int)((_wrapPanel.ActualWidth - GapBetweenItems) / 2);
            var itemIndex = 0;

            foreach (var child in _wrapPanel.Children)
            {
                // Skipped children do not advance itemIndex, so the alternation counts only the
                // visible value components; Hidden items still count, since only Collapsed is
                // excluded.
                if (child is not ValueComponent valueComponent || valueComponent.Visibility == Visibility.Collapsed)
                {
                    continue;
                }

                valueComponent.Width = width;

                if (itemIndex % 2 == 0)
                {
                    valueComponent.Direction = TextAlignment.Left;
                    valueComponent.HorizontalAlignment = HorizontalAlignment.Left;
                    valueComponent.Margin = new Thickness(left: 0, top: 0, right: GapBetweenItems, bottom: GapBetweenItems);
                }
                else
                {
                    valueComponent.Direction = TextAlignment.Right;
                    valueComponent.HorizontalAlignment = HorizontalAlignment.Right;
                    valueComponent.Margin = new Thickness(left: 0, top: 0, right: 00, bottom: GapBetweenItems);
                }

                itemIndex++;
            }
        }
    }
}
