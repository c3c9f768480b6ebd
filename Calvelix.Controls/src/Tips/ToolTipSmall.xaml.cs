/*
 * A small tooltip that, on opening, works out whether it appeared above or below its placement
 * target and centres itself horizontally on that target. OnOpened stores the result in the private
 * Direction property and sets HorizontalOffset. It does nothing when the placement target is not a
 * FrameworkElement. MaxToolTipWidth defaults to positive infinity, TextAlignment to Center and
 * Direction to Down.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Tips
{
    public partial class ToolTipSmall : ToolTip
    {
        public static readonly DependencyProperty MaxToolTipWidthProperty = DependencyProperty.Register(
            nameof(MaxToolTipWidth),
            typeof(double),
            typeof(ToolTipSmall),
            new PropertyMetadata(double.PositiveInfinity)
        );

        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(
            nameof(TextAlignment),
            typeof(TextAlignment),
            typeof(ToolTipSmall),
            new PropertyMetadata(TextAlignment.Center)
        );

        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register(
            nameof(Direction),
            typeof(ToolTipDirection),
            typeof(ToolTipSmall),
            new PropertyMetadata(ToolTipDirection.Down)
        );

        public ToolTipSmall()
        {
            InitializeComponent();
        }

        public double MaxToolTipWidth
        {
            get { return (double)GetValue(MaxToolTipWidthProperty); }
            set { SetValue(MaxToolTipWidthProperty, value); }
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        private ToolTipDirection Direction
        {
            get { return (ToolTipDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        private void OnOpened(object sender, RoutedEventArgs e)
        {
            if (PlacementTarget is not FrameworkElement target)
                return;

            Direction = CalculateDirection();
            // Half the width difference centres the tooltip: a 100-wide target and a 60-wide
            // tooltip give 20, and a tooltip wider than its target gives a negative offset.
            HorizontalOffset = (target.ActualWidth - ActualWidth) / 2;
        }

        /// <summary>
        /// Compares the screen positions of the two top-left corners. If the target starts lower on
        /// screen than the tooltip, the tooltip opened above it and the result is Up; otherwise the
        /// result is Down.
        /// </summary>
        private ToolTipDirection CalculateDirection()
        {
            var targetLocation = PlacementTarget.PointToScreen(new Point(0, 0));
            var tooltipLocation = PointToScreen(new Point(0, 0));

            if (targetLocation.Y > tooltipLocation.Y)
                return ToolTipDirection.Up;
            else
                return ToolTipDirection.Down;
        }
    }
}
