using System.Windows;

namespace Calvelix.Controls.Animations.Ripples
{
    /// <summary>
    /// The minimal surface used to drive a Lottie animation: play, stop, visibility and a stop
    /// notification. Wraps a Lottie view so the ripple states can be driven without the WPF control itself.
    /// </summary>
    public interface ILottieAnimation
    {
        public event EventHandler OnStop;

        Visibility Visibility { get; set; }

        void PlayAnimation();

        void StopAnimation();
    }
}
