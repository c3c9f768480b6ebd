/*
 * Declares a user control that stores an IconType and a SafetyState as two dependency properties.
 * The code-behind holds no logic that reacts to either value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.CustomComponents.StatusIcon
{
    /// <summary>
    /// Interaction logic for StatusIcon.xaml
    /// </summary>
    public partial class StatusIcon : UserControl
    {
        /// <summary>
        /// Neither registration supplies metadata, so both properties hold the default value of
        /// their type until set.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(IconType), typeof(StatusIcon));
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(nameof(State), typeof(SafetyState), typeof(StatusIcon));

        public StatusIcon()
        {
            InitializeComponent();
        }

        public IconType Icon
        {
            get => (IconType)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public SafetyState State
        {
            get => (SafetyState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }
    }
}
