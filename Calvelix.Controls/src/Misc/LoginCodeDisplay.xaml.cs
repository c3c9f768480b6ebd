/*
 * Code-behind for a login code display. It loads its XAML and holds four dependency properties:
 * the code, its expiration time, and two text strings, all set by callers or bindings. Each CLR
 * property only wraps GetValue and SetValue on a private static field registered at the end of the
 * class.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for LoginCodeDisplay.xaml
    /// </summary>
    public partial class LoginCodeDisplay
    {
        // ReSharper disable once MemberCanBePrivate.Global
        public LoginCodeDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This property is registered without metadata, so it reads TimeSpan.Zero until it is set.
        /// </summary>
        public TimeSpan ExpirationTime
        {
            get => (TimeSpan)GetValue(_expirationTimeProperty);
            set => SetValue(_expirationTimeProperty, value);
        }

        /// <summary>
        /// LoginCode is null until set, and so are CopyText and CopiedText, because their metadata
        /// gives no default string.
        /// </summary>
        public string LoginCode
        {
            get => (string)GetValue(_loginCodeProperty);
            set => SetValue(_loginCodeProperty, value);
        }

        public string CopyText
        {
            get => (string)GetValue(_copyTextProperty);
            set => SetValue(_copyTextProperty, value);
        }

        public string CopiedText
        {
            get => (string)GetValue(_copiedTextProperty);
            set => SetValue(_copiedTextProperty, value);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Static fields are initialized before any instance exists, so it does not matter that
        /// these come after the wrappers that use them. Each name comes from nameof, so renaming a
        /// wrapper keeps its registration in step.
        /// </summary>
        private static readonly DependencyProperty _expirationTimeProperty = DependencyProperty.Register(
            nameof(ExpirationTime), typeof(TimeSpan), typeof(LoginCodeDisplay));

        private static readonly DependencyProperty _loginCodeProperty = DependencyProperty.Register(
            nameof(LoginCode), typeof(string), typeof(LoginCodeDisplay), new PropertyMetadata());

        private static readonly DependencyProperty _copyTextProperty = DependencyProperty.Register(
            nameof(CopyText), typeof(string), typeof(LoginCodeDisplay), new PropertyMetadata());

        private static readonly DependencyProperty _copiedTextProperty = DependencyProperty.Register(
            nameof(CopiedText), typeof(string), typeof(LoginCodeDisplay), new PropertyMetadata());
    }
}
