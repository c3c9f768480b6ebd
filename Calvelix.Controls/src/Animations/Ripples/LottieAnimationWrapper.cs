/*
 * Adapts a LottieSharp view to ILottieAnimation by forwarding play, stop and visibility to the
 * wrapped view, and by re-raising the view's stop event from the wrapper.
 */
using System.Windows;
using LottieSharp.WPF;

namespace Calvelix.Controls.Animations.Ripples;

public class LottieAnimationWrapper : ILottieAnimation
{
    private readonly LottieAnimationView _animationView;

    public LottieAnimationWrapper(LottieAnimationView animationView)
    {
        _animationView = animationView;
        // The sender is replaced with this wrapper and the args with EventArgs.Empty, so listeners
        // see only the interface object.
        _animationView.OnStop += (sender, args) => OnStop?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler? OnStop;

    public Visibility Visibility
    {
        get => _animationView.Visibility;
        set => _animationView.Visibility = value;
    }

    public void PlayAnimation()
    {
        _animationView.PlayAnimation();
    }

    public void StopAnimation()
    {
        _animationView.StopAnimation();
    }
}
