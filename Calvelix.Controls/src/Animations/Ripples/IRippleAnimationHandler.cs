/*
 * Contract for showing and playing one Lottie animation, with an optional stop callback, and for
 * stopping it.
 */
namespace Calvelix.Controls.Animations.Ripples
{
    public interface IRippleAnimationHandler
    {
        void PlayAnimation(ILottieAnimation animation, Action? onAnimationStopped = null);
        void StopAnimation(ILottieAnimation animation);
    }
}
