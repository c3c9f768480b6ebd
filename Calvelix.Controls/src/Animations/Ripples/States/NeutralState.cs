/*
 * A state with only a middle animation: entering plays it, pausing stops or replays it, and
 * leaving enters the next state at once, with no out animation.
 */
namespace Calvelix.Controls.Animations.Ripples.States;

public class NeutralState: IRippleAnimationState
{
    private readonly IRippleAnimationHandler _handler;
    private readonly ILottieAnimation _midAnimation;

    public NeutralState(IRippleAnimationHandler handler,  ILottieAnimation midAnimation)
    {
        _midAnimation = midAnimation;
        _handler = handler;
    }

    public void Enter()
    {
        _handler.PlayAnimation(_midAnimation);
    }

    public void Pause(bool shouldPause)
    {
        if (shouldPause)
        {
            _handler.StopAnimation(_midAnimation);
        }
        else
        {
            _handler.PlayAnimation(_midAnimation);
        }
    }

    public void Exit()
    {
    }

    public void TransitionTo(IRippleAnimationState nextState)
    {
        // The next state's Enter calls PlayAnimation on the shared handler, which hides this
        // state's middle animation.
        nextState.Enter();
    }
}
