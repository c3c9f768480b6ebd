/*
 * Code-behind for a WPF user control that exposes a single string dependency property, Label,
 * which markup can set or bind.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for ScanResultDetail.xaml
    /// </summary>
    public partial class ScanResultDetail : UserControl
    {
        /// <summary>
        /// Registered with a null default, so an unset Label reads back as null; bindings, styles
        /// and the XAML target this field, not the wrapper.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(ScanResultDetail), new PropertyMetadata(null));

        public ScanResultDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; binding engines bypass it.
        /// </summary>
        public string Label
        {

            get
            {
                return (string)GetValue(LabelProperty);
            }
            set
            {
                SetValue(LabelProperty, value);
            }
        }
    }
}
