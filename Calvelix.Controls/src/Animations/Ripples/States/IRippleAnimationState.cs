/*
 * Lifecycle of a ripple state: enter, pause or resume, exit, and hand over to another state.
 */
namespace Calvelix.Controls.Animations.Ripples.States
{
    public interface IRippleAnimationState
    {
        void Enter();
        void Pause(bool shouldPause);
        void Exit();
        void TransitionTo(IRippleAnimationState nextState);
    }
}
