/*
 * Shared base for the top navigation bars, holding the dependency properties common to all of
 * them: title text, badge text, exit and back commands, custom action content and an inverted-look
 * flag. It derives from UserControl but builds no visuals itself, so each subclass supplies its
 * own markup through InitializeComponent. The class only stores these values; it neither invokes
 * the commands nor reacts to property changes, leaving that to whatever binds to them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Calvelix.Controls.DesignSystem.TopNavigation
{
    public class TopNavigationBase : UserControl
    {
        public static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register(nameof(TitleText), typeof(string), typeof(TopNavigationBase));

        public static readonly DependencyProperty BadgeTextProperty =
            DependencyProperty.Register(nameof(BadgeText), typeof(string), typeof(TopNavigationBase));
        
        /// <summary>
        /// Null unless set; this class never executes it, so the command runs only when something
        /// in a subclass's markup does.
        /// </summary>
        public static readonly DependencyProperty ExitCommandProperty =
            DependencyProperty.Register(nameof(ExitCommand), typeof(ICommand), typeof(TopNavigationBase));
        
        public static readonly DependencyProperty BackCommandProperty =
            DependencyProperty.Register(nameof(BackCommand), typeof(ICommand), typeof(TopNavigationBase));
        
        /// <summary>
        /// Holds a single UIElement, and WPF lets an element have only one visual parent, so one
        /// instance cannot appear in two bars at once.
        /// </summary>
        public static readonly DependencyProperty ActionButtonContentProperty =
            DependencyProperty.Register(nameof(ActionButtonContent), typeof(UIElement), typeof(TopNavigationBase));

        /// <summary>
        /// Defaults to false; the name and default match TilesTopNavigation's own property, but the
        /// two are separate registrations.
        /// </summary>
        public static readonly DependencyProperty IsInvertedProperty =
            DependencyProperty.Register(nameof(IsInverted), typeof(bool), typeof(TopNavigationBase));

        
        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public string BadgeText
        {
            get => (string)GetValue(BadgeTextProperty);
            set => SetValue(BadgeTextProperty, value);
        }

        public ICommand ExitCommand
        {
            get => (ICommand)GetValue(ExitCommandProperty);
            set => SetValue(ExitCommandProperty, value);
        }

        public ICommand BackCommand
        {
            get => (ICommand)GetValue(BackCommandProperty);
            set => SetValue(BackCommandProperty, value);
        }

        public UIElement ActionButtonContent
        {
            get => (UIElement)GetValue(ActionButtonContentProperty);
            set => SetValue(ActionButtonContentProperty, value);
        }

        public bool IsInverted
        {
            get => (bool)GetValue(IsInvertedProperty);
            set => SetValue(IsInvertedProperty, value);
        }
    }
}
