/*
 * Top navigation bar that adds a numeric progress value to the shared base properties, for its
 * markup to bind to. The value has no range enforced here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.TopNavigation
{
    public partial class ProgressTopNavigation : TopNavigationBase
    {
        /// <summary>
        /// Registered without metadata, so the default is 0.0, and no coercion or validation keeps
        /// the value within a range.
        /// </summary>
        public static readonly DependencyProperty CurrentProgressProperty =
            DependencyProperty.Register(nameof(CurrentProgress), typeof(double), typeof(ProgressTopNavigation));

        public double CurrentProgress
        {
            get => (double)GetValue(CurrentProgressProperty);
            set => SetValue(CurrentProgressProperty, value);
        }

        public ProgressTopNavigation()
        {
            InitializeComponent();
        }
    }
}
