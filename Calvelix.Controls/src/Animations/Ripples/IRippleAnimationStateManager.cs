/*
 * Contract for switching the current ripple state and for pausing or resuming that state.
 */
using Calvelix.Controls.Animations.Ripples.States;

namespace Calvelix.Controls.Animations.Ripples
{
    public interface IRippleAnimationStateManager
    {
        void TransitionTo(IRippleAnimationState newState);
        void Pause(bool shouldPause);
    }
}
