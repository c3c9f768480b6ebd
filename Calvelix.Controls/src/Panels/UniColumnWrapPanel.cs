/*
 * Lays out children in equal-width columns, dealing them out round-robin: child i goes to column i
 * % columns and stacks below the earlier children of that column. The column count is the width
 * divided by MinColumnWidth, capped by the child count and never below 1. With a width of 650, a
 * MinColumnWidth of 200 and five children, the count is 3, so the columns hold children 0 and 3,
 * then 1 and 4, then 2.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Panels
{
    public class UniColumnWrapPanel : Panel
    {
        public int MinColumnWidth { get; set; }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (Children.Count == 0)
                return new Size(0, 0);

            int numberOfColumns = CalculateColumnCount(availableSize);
            var columnHeights = new double[numberOfColumns];
            var itemSize = new Size(availableSize.Width / numberOfColumns, double.PositiveInfinity);

            double maxItemWidth = 0;
            for (int i = 0; i < Children.Count; i++)
            {
                var child = Children[i];
                child.Measure(itemSize);

                columnHeights[i % numberOfColumns] += child.DesiredSize.Height;
                maxItemWidth = Math.Max(maxItemWidth, child.DesiredSize.Width);
            }

            // The height is that of the tallest column. With unbounded width, the panel asks for
            // the width of its widest child instead of infinity.
            return new Size(double.IsPositiveInfinity(availableSize.Width) ? maxItemWidth : availableSize.Width, columnHeights.Max());
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int numberOfColumns = CalculateColumnCount(finalSize);
            double itemWidth = finalSize.Width / numberOfColumns;
            double[] columnHeights = new double[numberOfColumns];

            for (int i = 0; i < Children.Count; i++)
            {
                UIElement child = Children[i];
                int column = i % numberOfColumns;
                // Each child gets the full column width but only its own desired height.
                child.Arrange(new Rect(column * itemWidth, columnHeights[column], itemWidth, child.DesiredSize.Height));

                columnHeights[column] += child.DesiredSize.Height;
            }

            return finalSize;
        }

        private int CalculateColumnCount(Size size)
        {
            var numberOfColumns = (int)(size.Width / MinColumnWidth);

            // An unbounded width, or fewer children than the computed count, gives one column per
            // child.
            if (double.IsPositiveInfinity(size.Width) || Children.Count < numberOfColumns)
                numberOfColumns = Children.Count;

            return Math.Max(numberOfColumns, 1);
        }
    }
}
