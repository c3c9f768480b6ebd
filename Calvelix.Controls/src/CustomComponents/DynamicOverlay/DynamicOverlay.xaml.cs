/*
 * Declares a user control that holds the geometry of an overlay: one overlay rectangle, two
 * cut-out rectangles and a corner radius for each cut-out. All of these are dependency properties,
 * so bindings and styles can set them. The code-behind only stores the values and contains no
 * drawing logic. Each rectangle defaults to an empty rect at the origin, and each radius defaults
 * to 0.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.CustomComponents.DynamicOverlay
{
    /// <summary>
    /// Interaction logic for DynamicOverlay.xaml
    /// </summary>
    public partial class DynamicOverlay : UserControl
    {
        /// <summary>
        /// The Rect(0, 0, 0, 0) default means an unset area has zero width and height at the
        /// origin.
        /// </summary>
        public static readonly DependencyProperty OverlayAreaProperty =
            DependencyProperty.Register(nameof(OverlayArea), typeof(Rect), typeof(DynamicOverlay), new PropertyMetadata(new Rect(0, 0, 0, 0)));
        public static readonly DependencyProperty CutOutAreaProperty =
            DependencyProperty.Register(nameof(CutOutArea), typeof(Rect), typeof(DynamicOverlay), new PropertyMetadata(new Rect(0, 0, 0, 0)));
        /// <summary>
        /// The bottom cut-out rectangle and its radius mirror the first cut-out pair, with the same
        /// defaults.
        /// </summary>
        public static readonly DependencyProperty BottomCutOutAreaProperty =
            DependencyProperty.Register(nameof(BottomCutOutArea), typeof(Rect), typeof(DynamicOverlay), new PropertyMetadata(new Rect(0, 0, 0, 0)));
        /// <summary>
        /// The default is written as 0.0 because WPF requires the default value to match the
        /// registered type exactly. An int 0 would fail at registration.
        /// </summary>
        public static readonly DependencyProperty CutOutRadiusProperty =
            DependencyProperty.Register(nameof(CutOutRadius), typeof(double), typeof(DynamicOverlay), new PropertyMetadata(0.0));
        public static readonly DependencyProperty BottomCutOutRadiusProperty =
            DependencyProperty.Register(nameof(BottomCutOutRadius), typeof(double), typeof(DynamicOverlay), new PropertyMetadata(0.0));

        public DynamicOverlay()
        {
            InitializeComponent();
        }

        public Rect OverlayArea
        {
            get => (Rect)GetValue(OverlayAreaProperty);
            set => SetValue(OverlayAreaProperty, value);
        }

        public Rect CutOutArea
        {
            get => (Rect)GetValue(CutOutAreaProperty);
            set => SetValue(CutOutAreaProperty, value);
        }
        public Rect BottomCutOutArea
        {
            get => (Rect)GetValue(BottomCutOutAreaProperty);
            set => SetValue(BottomCutOutAreaProperty, value);
        }

        public double CutOutRadius
        {
            get => (double)GetValue(CutOutRadiusProperty);
            set => SetValue(CutOutRadiusProperty, value);
        }

        public double BottomCutOutRadius
        {
            get => (double)GetValue(BottomCutOutRadiusProperty);
            set => SetValue(BottomCutOutRadiusProperty, value);
        }
    }
}
