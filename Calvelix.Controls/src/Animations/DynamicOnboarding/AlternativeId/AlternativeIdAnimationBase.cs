/*
 * A UserControl base that starts its animation once, the first time the control becomes visible,
 * after an optional delay, and turns the animation's stop into its own OnAnimationEnded event.
 * Derived controls override StartAnimation to begin playback and connect their player's stop event
 * to AnimationOnStop. The dark-mode flag and the two resource paths are stored as dependency
 * properties, but nothing in this class reads them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Animations.DynamicOnboarding.AlternativeId
{
    public class AlternativeIdAnimationBase : UserControl
    {
        /// <summary>
        /// Raised only from AnimationOnStop, with this control as the sender.
        /// </summary>
        public event EventHandler? OnAnimationEnded;

        public AlternativeIdAnimationBase()
        {
            // Subscribed here and removed on the first visible change, so the start sequence runs
            // at most once per instance.
            IsVisibleChanged += VisibleChanged;
        }

        public static readonly DependencyProperty IsDarkModeProperty = DependencyProperty.Register(
            nameof(IsDarkMode),
            typeof(bool),
            typeof(AlternativeIdAnimationBase),
            new PropertyMetadata(false));

        public bool IsDarkMode
        {
            get => (bool)GetValue(IsDarkModeProperty);
            set => SetValue(IsDarkModeProperty, value);
        }

        public static readonly DependencyProperty LightModeResourcePathProperty = DependencyProperty.Register(
            nameof(LightModeResourcePath),
            typeof(string),
            typeof(AlternativeIdAnimationBase),
            new PropertyMetadata(string.Empty));

        public string LightModeResourcePath
        {
            get => (string)GetValue(LightModeResourcePathProperty);
            set => SetValue(LightModeResourcePathProperty, value);
        }

        public static readonly DependencyProperty DarkModeResourcePathProperty = DependencyProperty.Register(
            nameof(DarkModeResourcePath),
            typeof(string),
            typeof(AlternativeIdAnimationBase),
            new PropertyMetadata(string.Empty));

        public string DarkModeResourcePath
        {
            get => (string)GetValue(DarkModeResourcePathProperty);
            set => SetValue(DarkModeResourcePathProperty, value);
        }

        public static readonly DependencyProperty AnimationStartDelayProperty = DependencyProperty.Register(
            nameof(AnimationStartDelay),
            typeof(TimeSpan),
            typeof(AlternativeIdAnimationBase),
            new PropertyMetadata(TimeSpan.Zero));

        /// <summary>
        /// Awaited by VisibleChanged before StartAnimation; the default of zero starts the
        /// animation with no wait.
        /// </summary>
        public TimeSpan AnimationStartDelay
        {
            get => (TimeSpan)GetValue(AnimationStartDelayProperty);
            set => SetValue(AnimationStartDelayProperty, value);
        }

        /// <summary>
        /// Public so that derived code-behind can attach it to a player's stop event; it ignores
        /// the sender and arguments it is given.
        /// </summary>
        public void AnimationOnStop(object sender, EventArgs e)
        {
            OnAnimationEnded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing by default, so a subclass that does not override it never starts playback
        /// here.
        /// </summary>
        public virtual void StartAnimation()
        {
        }

        private async void VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged fires when the control is hidden too; only the change to visible
            // goes on.
            if (!IsVisible) return;
            // Unsubscribing before the await means later hide and show cycles do not restart the
            // animation, and hiding the control during the delay does not cancel the start.
            IsVisibleChanged -= VisibleChanged;

            await Task.Delay(AnimationStartDelay);

            StartAnimation();
        }
    }
}
