/*
 * Code-behind for a threat detail element whose Title is a dependency property, so it can be bound
 * or styled; DefaultProperty names Content as its default property.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace TelleRen.Quarantine.Views
{
    [DefaultProperty("Content")]
    public partial class ThreatDetail
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ThreatDetail));

        public ThreatDetail()
        {
            InitializeComponent();
        }

        public string Title {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
    }
}
