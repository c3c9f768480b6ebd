/*
 * Defines a simpler onboarding step control with a title, a description, pointer directions, one
 * action button and a close button, all set through dependency properties. The two click handlers
 * read ButtonAction or CloseAction at click time and invoke whichever is set. Each does nothing
 * when its delegate is null, and neither waits for the returned task.
 */
using Calvelix.Controls.Navigation;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Tips
{
    /// <summary>
    /// Interaction logic for DefaultOnboardingTooltip.xaml
    /// </summary>
    public partial class DefaultOnboardingTooltip : SteppableControl
    {
        public static readonly DependencyProperty TitleTextProperty = DependencyProperty.Register(nameof(TitleText), typeof(string), typeof(DefaultOnboardingTooltip));
        public static readonly DependencyProperty DescriptionTextProperty = DependencyProperty.Register(nameof(DescriptionText), typeof(string), typeof(DefaultOnboardingTooltip));
        /// <summary>
        /// Defaults to a single Dock.Top entry. That array is held by the metadata and shared by
        /// every control left on the default, so replace the array rather than editing it.
        /// </summary>
        public static readonly DependencyProperty PointDirectionsProperty = DependencyProperty.Register(nameof(PointDirections), typeof(Dock[]), typeof(DefaultOnboardingTooltip), new PropertyMetadata(new Dock[] { Dock.Top }));

        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register(nameof(ButtonText), typeof(string), typeof(DefaultOnboardingTooltip));
        /// <summary>
        /// Run by OnButtonClick each time the single action button is clicked.
        /// </summary>
        public static readonly DependencyProperty ButtonActionProperty = DependencyProperty.Register(nameof(ButtonAction), typeof(Func<Task>), typeof(DefaultOnboardingTooltip));
        public static readonly DependencyProperty CloseActionProperty = DependencyProperty.Register(nameof(CloseAction), typeof(Func<Task>), typeof(DefaultOnboardingTooltip));
        /// <summary>
        /// Defaults to true, so the exit button is shown unless a caller sets this to false.
        /// </summary>
        public static readonly DependencyProperty IsExitButtonVisibleProperty = DependencyProperty.Register(nameof(IsExitButtonVisible), typeof(bool), typeof(DefaultOnboardingTooltip), new PropertyMetadata(true));

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public string DescriptionText
        {
            get => (string)GetValue(DescriptionTextProperty);
            set => SetValue(DescriptionTextProperty, value);
        }

        public Dock[] PointDirections
        {
            get => (Dock[])GetValue(PointDirectionsProperty);
            set => SetValue(PointDirectionsProperty, value);
        }

        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }

        public Func<Task> ButtonAction
        {
            get => (Func<Task>)GetValue(ButtonActionProperty);
            set => SetValue(ButtonActionProperty, value);
        }

        public Func<Task> CloseAction
        {
            get => (Func<Task>)GetValue(CloseActionProperty);
            set => SetValue(CloseActionProperty, value);
        }

        public bool IsExitButtonVisible
        {
            get => (bool)GetValue(IsExitButtonVisibleProperty);
            set => SetValue(IsExitButtonVisibleProperty, value);
        }

        public DefaultOnboardingTooltip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires ButtonAction without awaiting it, so this handler never observes a failure inside
        /// the returned task.
        /// </summary>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            ButtonAction?.Invoke();
        }

        /// <summary>
        /// Only forwards to CloseAction; closing or hiding the control is left to that delegate.
        /// </summary>
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            CloseAction?.Invoke();
        }
    }
}
