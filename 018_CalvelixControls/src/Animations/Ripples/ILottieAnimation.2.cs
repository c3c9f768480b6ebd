using System.Windows;

namespace Calvelix.Controls.Animations.Ripples
{
    /// <summary>
    /// Wraps a Lottie view so the ripple states can be driven without the WPF control itself.
    /// </summary>
    public interface ILottieAnimation
    {
        event EventHandler OnStop;

        Visibility Visibility { get; set; }
        void PlayAnimation();
        void StopAnimation();
    }
}
