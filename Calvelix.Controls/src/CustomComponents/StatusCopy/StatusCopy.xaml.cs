/*
 * Declares a user control that stores three texts and a SafetyState as dependency properties, so
 * bindings and styles can set them. The code-behind holds the values and reacts to none of their
 * changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.CustomComponents.StatusCopy
{
    /// <summary>
    /// Interaction logic for StatusCopy.xaml
    /// </summary>
    public partial class StatusCopy : UserControl
    {
        /// <summary>
        /// None of the four registrations passes metadata. The texts therefore default to null, and
        /// State defaults to SafetyState's default value.
        /// </summary>
        public static readonly DependencyProperty SafetyTextProperty =
            DependencyProperty.Register(nameof(SafetyText), typeof(string), typeof(StatusCopy));
        public static readonly DependencyProperty NeutralTextProperty =
            DependencyProperty.Register(nameof(NeutralText), typeof(string), typeof(StatusCopy));
        public static readonly DependencyProperty NeutralText2Property =
            DependencyProperty.Register(nameof(NeutralText2), typeof(string), typeof(StatusCopy));
        /// <summary>
        /// Because the property is registered with type SafetyState, setting a value of another
        /// type through SetValue throws.
        /// </summary>
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(nameof(State), typeof(SafetyState), typeof(StatusCopy));

        public StatusCopy()
        {
            InitializeComponent();
        }

        public string SafetyText
        {
            get => (string)GetValue(SafetyTextProperty);
            set => SetValue(SafetyTextProperty, value);
        }
        public string NeutralText
        {
            get => (string)GetValue(NeutralTextProperty);
            set => SetValue(NeutralTextProperty, value);
        }
        public string NeutralText2
        {
            get => (string)GetValue(NeutralText2Property);
            set => SetValue(NeutralText2Property, value);
        }
        public SafetyState State
        {
            get => (SafetyState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }
    }
}
