/*
 * Follows the same pattern as SafeState with its own animations: the in animation, then the middle
 * animation once the in animation stops. Pausing stops or replays the middle animation. Leaving
 * plays the out animation and enters the next state once it stops.
 */
namespace Calvelix.Controls.Animations.Ripples.States;

public class UnsafeState: IRippleAnimationState
{
    private readonly IRippleAnimationHandler _handler;
    private readonly ILottieAnimation _inAnimation;
    private readonly ILottieAnimation _midAnimation;
    private readonly ILottieAnimation _outAnimation;

    public UnsafeState(IRippleAnimationHandler handler, ILottieAnimation inAnimation, ILottieAnimation midAnimation, ILottieAnimation outAnimation)
    {
        _inAnimation = inAnimation;
        _midAnimation = midAnimation;
        _outAnimation = outAnimation;

        _handler = handler;
    }

    public void Enter()
    {
        // When the in animation stops, the one-time callback starts the middle animation.
        _handler.PlayAnimation(_inAnimation, () => {
            _handler.PlayAnimation(_midAnimation);
        });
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
        // Plays the out animation without a callback, so nothing starts after it.
        _handler.PlayAnimation(_outAnimation);
    }

    public void TransitionTo(IRippleAnimationState nextState)
    {
        // The handler hides every other animation before the out animation plays, and
        // nextState.Enter waits for the out animation to stop.
        _handler.PlayAnimation(_outAnimation, nextState.Enter);
    }
}
