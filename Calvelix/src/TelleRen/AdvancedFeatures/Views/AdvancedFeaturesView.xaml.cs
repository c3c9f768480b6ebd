/*
 * WPF user-control code-behind whose only work is loading the layout defined in its paired XAML.
 */
using System.Windows.Controls;
using TelleRen.AdvancedFeatures.Views;

namespace TelleRen.AdvancedFeatures.Views
{
    public partial class AdvancedFeaturesView : UserControl
    {
        public AdvancedFeaturesView()
        {
            InitializeComponent();
        }
    }
}
