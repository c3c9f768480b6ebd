// Stand-in for the LottieSharp package (LottieAnimationView), which NuGet does not serve here. The
// real control renders Lottie JSON animations; this one has no renderer and so no frames: it draws
// nothing, and a clip that is played ends at once. PlayAnimation starts it and raises OnStop on
// the next dispatcher turn; StopAnimation ends a running clip early and raises OnStop. A clip that
// is not running raises nothing.
using System.Windows;
using System.Windows.Threading;

namespace LottieSharp.WPF
{
    public class LottieAnimationView : FrameworkElement
    {
        private bool _isPlaying;

        public event EventHandler OnStop;

        public void PlayAnimation()
        {
            if (_isPlaying)
            {
                return;
            }

            _isPlaying = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(StopAnimation));
        }

        public void StopAnimation()
        {
            if (!_isPlaying)
            {
                return;
            }

            _isPlaying = false;
            OnStop?.Invoke(this, EventArgs.Empty);
        }
    }
}
