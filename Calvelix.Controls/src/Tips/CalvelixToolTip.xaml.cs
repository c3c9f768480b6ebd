/*
 * Defines a tooltip-style step control whose text, pointer directions, up to three action buttons,
 * a close button and an on/off toggle are all set through dependency properties. Callers supply
 * the behaviour as delegates. Each click handler reads the matching action property at click time
 * and invokes it if it is set, so an unset action makes its button do nothing. The toggle handler
 * passes the toggle's new checked state to ToggleAction. All state lives in the dependency
 * properties, so values can be bound or set in any order.
 */
using Calvelix.Controls.Navigation;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Calvelix.Controls.Tips
{
    /// <summary>
    /// Interaction logic for CalvelixToolTip.xaml
    /// </summary>
    public partial class CalvelixToolTip : SteppableControl
    {
        /// <summary>
        /// Each text property is registered without metadata, so it stays null until it is set or
        /// bound.
        /// </summary>
        public static readonly DependencyProperty TopBarTextProperty = DependencyProperty.Register(nameof(TopBarText), typeof(string), typeof(CalvelixToolTip));
        public static readonly DependencyProperty TitleTextProperty = DependencyProperty.Register(nameof(TitleText), typeof(string), typeof(CalvelixToolTip));
        public static readonly DependencyProperty DescriptionTextProperty = DependencyProperty.Register(nameof(DescriptionText), typeof(string), typeof(CalvelixToolTip));
        public static readonly DependencyProperty PrimaryActionTextProperty = DependencyProperty.Register(nameof(PrimaryActionText), typeof(string), typeof(CalvelixToolTip));
        public static readonly DependencyProperty SecondaryActionTextProperty = DependencyProperty.Register(nameof(SecondaryActionText), typeof(string), typeof(CalvelixToolTip));
        public static readonly DependencyProperty TertiaryActionTextProperty = DependencyProperty.Register(nameof(TertiaryActionText), typeof(string), typeof(CalvelixToolTip));
        /// <summary>
        /// The default is one array instance held by the metadata, so every control that keeps the
        /// default shares it. Assign a new array rather than changing its elements.
        /// </summary>
        public static readonly DependencyProperty PointDirectionsProperty = DependencyProperty.Register(nameof(PointDirections), typeof(Dock[]), typeof(CalvelixToolTip), new PropertyMetadata(new Dock[] { Dock.Top }));

        /// <summary>
        /// Actions are stored as Func&lt;Task&gt; values and read by the click handlers when a
        /// click happens, so replacing one takes effect on the next click.
        /// </summary>
        public static readonly DependencyProperty PrimaryActionProperty = DependencyProperty.Register(nameof(PrimaryAction), typeof(Func<Task>), typeof(CalvelixToolTip));
        public static readonly DependencyProperty SecondaryActionProperty = DependencyProperty.Register(nameof(SecondaryAction), typeof(Func<Task>), typeof(CalvelixToolTip));
        public static readonly DependencyProperty TertiaryActionProperty = DependencyProperty.Register(nameof(TertiaryAction), typeof(Func<Task>), typeof(CalvelixToolTip));
        /// <summary>
        /// Run by the close button handler, not by any of the three numbered action buttons.
        /// </summary>
        public static readonly DependencyProperty ExitActionProperty = DependencyProperty.Register(nameof(ExitAction), typeof(Func<Task>), typeof(CalvelixToolTip));

        public static readonly DependencyProperty ToggleTextProperty = DependencyProperty.Register(nameof(ToggleText), typeof(string), typeof(CalvelixToolTip));
        public static readonly DependencyProperty ToggleDescriptionTextProperty = DependencyProperty.Register(nameof(ToggleDescriptionText), typeof(string), typeof(CalvelixToolTip));
        /// <summary>
        /// Receives the toggle's state after a change: true for checked, false for unchecked.
        /// </summary>
        public static readonly DependencyProperty ToggleActionProperty = DependencyProperty.Register(nameof(ToggleAction), typeof(Func<bool, Task>), typeof(CalvelixToolTip));
        /// <summary>
        /// Nullable and without metadata, so it starts as null rather than false. OnToggled never
        /// writes it, so it changes only when it is set or bound.
        /// </summary>
        public static readonly DependencyProperty IsToggleOnProperty = DependencyProperty.Register(nameof(IsToggleOn), typeof(bool?), typeof(CalvelixToolTip));

        /// <summary>
        /// Defaults to true, so the top navigation is shown unless a caller turns it off.
        /// </summary>
        public static readonly DependencyProperty IsTopNavigationVisibleProperty = DependencyProperty.Register(nameof(IsTopNavigationVisible), typeof(bool), typeof(CalvelixToolTip), new PropertyMetadata(true));

        public string TopBarText
        {
            get => (string)GetValue(TopBarTextProperty);
            set => SetValue(TopBarTextProperty, value);
        }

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

        public string PrimaryActionText
        {
            get => (string)GetValue(PrimaryActionTextProperty);
            set => SetValue(PrimaryActionTextProperty, value);
        }

        public string SecondaryActionText
        {
            get => (string)GetValue(SecondaryActionTextProperty);
            set => SetValue(SecondaryActionTextProperty, value);
        }

        public string TertiaryActionText
        {
            get => (string)GetValue(TertiaryActionTextProperty);
            set => SetValue(TertiaryActionTextProperty, value);
        }

        public Dock[] PointDirections
        {
            get => (Dock[])GetValue(PointDirectionsProperty);
            set => SetValue(PointDirectionsProperty, value);
        }

        public Func<Task> PrimaryAction
        {
            get => (Func<Task>)GetValue(PrimaryActionProperty);
            set => SetValue(PrimaryActionProperty, value);
        }

        public Func<Task> SecondaryAction
        {
            get => (Func<Task>)GetValue(SecondaryActionProperty);
            set => SetValue(SecondaryActionProperty, value);
        }

        public Func<Task> TertiaryAction
        {
            get => (Func<Task>)GetValue(TertiaryActionProperty);
            set => SetValue(TertiaryActionProperty, value);
        }

        public Func<Task> ExitAction
        {
            get => (Func<Task>)GetValue(ExitActionProperty);
            set => SetValue(ExitActionProperty, value);
        }

        public string ToggleText
        {
            get => (string)GetValue(ToggleTextProperty);
            set => SetValue(ToggleTextProperty, value);
        }

        public string ToggleDescriptionText
        {
            get => (string)GetValue(ToggleDescriptionTextProperty);
            set => SetValue(ToggleDescriptionTextProperty, value);
        }

        public Func<bool, Task> ToggleAction
        {
            get => (Func<bool, Task>)GetValue(ToggleActionProperty);
            set => SetValue(ToggleActionProperty, value);
        }

        public bool? IsToggleOn
        {
            get => (bool?)GetValue(IsToggleOnProperty);
            set => SetValue(IsToggleOnProperty, value);
        }

        public bool IsTopNavigationVisible
        {
            get => (bool)GetValue(IsTopNavigationVisibleProperty);
            set => SetValue(IsTopNavigationVisibleProperty, value);
        }

        public CalvelixToolTip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler returns as soon as the delegate hands back its task. Nothing here waits for
        /// that task or looks at its result or exceptions.
        /// </summary>
        private void OnSecondaryButtonClick(object sender, RoutedEventArgs e)
        {
            SecondaryAction?.Invoke();
        }

        private void OnPrimaryButtonClick(object sender, RoutedEventArgs e)
        {
            PrimaryAction?.Invoke();
        }

        private void OnTertiaryButtonClick(object sender, RoutedEventArgs e)
        {
            TertiaryAction?.Invoke();
        }

        /// <summary>
        /// Uses e.Source, the element that raised the event, rather than sender, the element the
        /// handler is attached to. A source that is not a ToggleButton is ignored.
        /// </summary>
        private void OnToggled(object sender, RoutedEventArgs e)
        {
            if (!(e.Source is ToggleButton toggleButton))
            {
                return;
            }

            // A three-state toggle reports null for its indeterminate state. That case is skipped,
            // so ToggleAction only ever sees true or false. Example: a toggle moving to checked
            // calls ToggleAction(true).
            if (!toggleButton.IsChecked.HasValue)
            {
                return;
            }

            ToggleAction?.Invoke(toggleButton.IsChecked.Value);
        }

        /// <summary>
        /// Closing goes only through ExitAction; the control does not hide or remove itself here.
        /// </summary>
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            ExitAction?.Invoke();
        }
    }
}
