/*
 * A sidebar toggle button with a corner radius and a selected-state brush as dependency
 * properties, which its styled template can bind to; they default to zero radius and no brush.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Calvelix.Controls.Buttons
{
    public class CalvelixSidebarButton : ToggleButton
    {
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius",
            typeof(CornerRadius),
            typeof(CalvelixSidebarButton),
            new PropertyMetadata(default(CornerRadius))
        );

        public static readonly DependencyProperty SelectedBackgroundColorProperty = DependencyProperty.Register(
            "SelectedBackgroundColor",
            typeof(Brush),
            typeof(CalvelixSidebarButton),
            new PropertyMetadata(null)
        );

        static CalvelixSidebarButton()
        {
            // Makes WPF look up the default style keyed by this type, so the theme's template
            // applies instead of ToggleButton's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CalvelixSidebarButton), new FrameworkPropertyMetadata(typeof(CalvelixSidebarButton)));
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Brush SelectedBackgroundColor
        {
            get => (Brush)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }
        /// <summary>
        /// The empty override stops the base behavior of flipping IsChecked on click, so the
        /// checked state changes only when code or a binding sets it.
        /// </summary>
        protected override void OnToggle()
        {
        }
    }
}
