/*
 * Declares a compact user control that stores two texts, a SafetyState, an inversion flag and a
 * content alignment as dependency properties that bindings and styles can set. Nothing in the
 * code-behind reacts to changes; the values are only held for bindings to read.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.CustomComponents.StatusCopy
{
    /// <summary>
    /// Interaction logic for StatusCopySmall.xaml
    /// </summary>
    public partial class StatusCopySmall : UserControl
    {
        /// <summary>
        /// SafetyText, NeutralText and State are registered without metadata, so they start as
        /// null, null and SafetyState's default.
        /// </summary>
        public static readonly DependencyProperty SafetyTextProperty =
            DependencyProperty.Register(nameof(SafetyText), typeof(string), typeof(StatusCopySmall));
        public static readonly DependencyProperty NeutralTextProperty =
            DependencyProperty.Register(nameof(NeutralText), typeof(string), typeof(StatusCopySmall));
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(nameof(State), typeof(SafetyState), typeof(StatusCopySmall));
        /// <summary>
        /// IsInverted starts false. The explicit default matches what a bool property would get
        /// without one.
        /// </summary>
        public static readonly DependencyProperty IsInvertedProperty =
            DependencyProperty.Register(nameof(IsInverted), typeof(bool), typeof(StatusCopySmall), new PropertyMetadata(false));
        /// <summary>
        /// The default is Left. This property is separate from the inherited HorizontalAlignment,
        /// so setting it does not move the control itself within its parent.
        /// </summary>
        public static readonly DependencyProperty ContentHorizontalAlignmentProperty =
            DependencyProperty.Register(nameof(ContentHorizontalAlignment), typeof(HorizontalAlignment), typeof(StatusCopySmall), new PropertyMetadata(HorizontalAlignment.Left));

        public StatusCopySmall()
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
        public SafetyState State
        {
            get => (SafetyState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }
        public bool IsInverted
        {
            get => (bool)GetValue(IsInvertedProperty);
            set => SetValue(IsInvertedProperty, value);
        }
        public HorizontalAlignment ContentHorizontalAlignment
        {
            get => (HorizontalAlignment)GetValue(ContentHorizontalAlignmentProperty);
            set => SetValue(ContentHorizontalAlignmentProperty, value);
        }
    }
}
