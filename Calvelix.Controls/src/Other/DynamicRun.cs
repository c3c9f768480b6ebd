/*
 * A Run whose DynamicText property copies each new value into Text, so the displayed text follows
 * DynamicText, for example through a binding.
 */
using System.Windows;
using System.Windows.Documents;

namespace Calvelix.Controls.Other
{
    public class DynamicRun : Run
    {
        public string DynamicText
        {
            get { return (string)GetValue(DynamicTextProperty); }
            set { SetValue(DynamicTextProperty, value); }
        }

        /// <summary>
        /// Registered as the change callback of DynamicTextProperty, it sets Text straight from the
        /// new value.
        /// </summary>
        private static void OnDynamicTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dynamicRun = (DynamicRun)sender;
            dynamicRun.Text = (string)e.NewValue;
        }

        public static readonly DependencyProperty DynamicTextProperty =
            DependencyProperty.Register(
                nameof(DynamicText),
                typeof(string),
                typeof(DynamicRun),
                new FrameworkPropertyMetadata(null, OnDynamicTextPropertyChanged)
            );
    }
}
