/*
 * Code-behind for a WPF control that exposes a TimeSpan dependency property, ExpirationTime, for
 * binding or styling, while leaving rendering to the base class.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for LoginCodeTimer.xaml
    /// </summary>
    public partial class LoginCodeTimer
    {
        /// <summary>
        /// Registered without metadata, so the default value is TimeSpan.Zero, and a change runs no
        /// callback and does not request a re-render.
        /// </summary>
        static readonly DependencyProperty _expirationTimeProperty = DependencyProperty.Register("ExpirationTime", typeof(TimeSpan), typeof(LoginCodeTimer));

        public LoginCodeTimer()
        {
          InitializeComponent();
        }

        public TimeSpan ExpirationTime
        {
          get => (TimeSpan)GetValue(_expirationTimeProperty);
          set => SetValue(_expirationTimeProperty, value);
        }


        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }


    }
}
