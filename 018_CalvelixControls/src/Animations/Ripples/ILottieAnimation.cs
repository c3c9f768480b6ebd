using System.Windows;

namespace Calvelix.Controls.Animations.Ripples
{
    /// <summary>
    /// The minimal surface used to drive a Lottie animation: play, stop, visibility and a stop
    /// notification.
    /// </summary>
    public interface ILottieAnimation
    {
        public event EventHandler OnStop;

        Visibility Visibility { get; set; }

        void PlayAnimation();

        void StopAnimation();
    }
}
