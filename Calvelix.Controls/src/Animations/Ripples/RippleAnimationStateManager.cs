/*
 * Holds the current ripple state; the first transition enters the new state directly, and later
 * ones let the outgoing state hand over to the next.
 */
using Calvelix.Controls.Animations.Ripples.States;

namespace Calvelix.Controls.Animations.Ripples
{
    public class RippleAnimationStateManager : IRippleAnimationStateManager
    {
        private IRippleAnimationState? _currentState;

        public void TransitionTo(IRippleAnimationState newState)
        {
            // Asking for the same state instance again does nothing, so resetting AnimationState
            // to the same value does not restart the animation.
            if (_currentState == newState) return;

            if (_currentState != null)
                _currentState.TransitionTo(newState);
            else
                newState.Enter();

            // The new state becomes current at once, even while the old state's out animation is
            // still playing.
            _currentState = newState;
        }

        public void Pause(bool shouldPause)
        {
            // Before any transition there is no current state, and the call does nothing.
            _currentState?.Pause(shouldPause);
        }
    }
}
