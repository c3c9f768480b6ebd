/*
 * Code-behind for the extra-tools button, a Button subclass that only loads its XAML.
 */
using System.Windows.Controls;

namespace TelleRen.AdvancedFeatures.Views
{
    public partial class AdvancedFeaturesButtonView : Button
    {
        public AdvancedFeaturesButtonView()
        {
            InitializeComponent();
        }
    }
}
