/*
 * A control that turns the SafetyState set on AnimationState into a sequence of ripple animations.
 * The constructor builds a mapping from each SafetyState to a state object, using the named Lottie
 * elements in the XAML through RippleAnimationFactory, and creates a state manager. Changing
 * AnimationState looks up the matching state and asks the manager to transition to it. Changing
 * AnimationPaused passes the flag to the manager, which forwards it to whichever state is current.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.Animations.Ripples.States;
using Calvelix.Controls.CustomComponents;

namespace Calvelix.Controls.Animations.Ripples
{
    public partial class RippleAnimation : UserControl
    {
        /// <summary>
        /// The default is null, and the change callback ignores null, so clearing the property
        /// leaves the current animation running.
        /// </summary>
        public static readonly DependencyProperty AnimationStateProperty = DependencyProperty.Register(
            nameof(AnimationState), typeof(SafetyState?), typeof(RippleAnimation),
            new PropertyMetadata(null, OnRippleStateChanged));

        public SafetyState? AnimationState
        {
            get => (SafetyState?)GetValue(AnimationStateProperty);
            set => SetValue(AnimationStateProperty, value);
        }

        public static readonly DependencyProperty AnimationPausedProperty = DependencyProperty.Register(
            nameof(AnimationPaused), typeof(bool), typeof(RippleAnimation),
            new PropertyMetadata(false, OnAnimationPauseStateChanged));

        public bool AnimationPaused
        {
            get => (bool)GetValue(AnimationPausedProperty);
            set => SetValue(AnimationPausedProperty, value);
        }


        private readonly IRippleAnimationStateManager _stateManager;
        private readonly Dictionary<SafetyState, IRippleAnimationState> _stateMapping;

        public RippleAnimation()
        {
            InitializeComponent();

            // Must come after InitializeComponent, because the factory reads the named animation
            // elements that it creates.
            _stateMapping = RippleAnimationFactory.CreateStateMapping(this);
            _stateManager = new RippleAnimationStateManager();
        }

        private static void OnRippleStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not RippleAnimation control) return;

            if (e.NewValue is not SafetyState newState) return;

            // All three SafetyState values are in the mapping; TryGetValue only guards against a
            // value outside the enum.
            if (control._stateMapping.TryGetValue(newState, out IRippleAnimationState? newAnimationState))
            {
                control._stateManager.TransitionTo(newAnimationState);
            }
        }

        private static void OnAnimationPauseStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not RippleAnimation control) return;

            if (e.OldValue != e.NewValue)
            {
                // A true value asks the current state to stop its middle animation, and false asks
                // it to play it again.
                if (e.NewValue is not bool shouldPause) return;
                control._stateManager.Pause(shouldPause);
            }
        }
    }
}
