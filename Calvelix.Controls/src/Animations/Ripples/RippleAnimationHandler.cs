/*
 * Shows one ripple animation at a time: it hides every animation in its list, makes the requested
 * one visible, plays it, and can run a callback once on its next stop.
 */
using System.Windows;

namespace Calvelix.Controls.Animations.Ripples
{
    public class RippleAnimationHandler : IRippleAnimationHandler
    {
        private readonly List<ILottieAnimation> _animations;

        public RippleAnimationHandler(List<ILottieAnimation> animations)
        {
            _animations = animations;
        }

        public void PlayAnimation(ILottieAnimation animation, Action? onAnimationStopped = null)
        {
            HideAllAnimations();

            // Because every animation was just hidden, this leaves exactly the requested one on
            // screen.
            animation.Visibility = Visibility.Visible;
            animation.PlayAnimation();

            // The callback is attached after playback has started and runs on the next OnStop
            // raised by this animation.
            if (onAnimationStopped != null) HandleOnAnimationStopped(animation, onAnimationStopped);
        }

        public void StopAnimation(ILottieAnimation animation)
        {
            // Visibility is left unchanged, so a stopped animation stays on screen.
            animation.StopAnimation();
        }

        private void HideAllAnimations()
        {
            foreach (ILottieAnimation animation in _animations) animation.Visibility = Visibility.Hidden;
        }

        private static void HandleOnAnimationStopped(ILottieAnimation animation, Action onAnimationStopped)
        {
            // Self is needed for sake of event not being called twice if animation is already running
            EventHandler? handler = null;
            // The handler removes itself after its first call, so each PlayAnimation call runs its
            // callback at most once, even if the animation raises OnStop again.
            handler = (_, _) =>
            {
                onAnimationStopped();
                animation.OnStop -= handler!;
            };

            animation.OnStop += handler;
        }
    }
}
