/*
 * Button subclass whose look comes solely from its paired XAML, loaded by the constructor.
 */
using System.Windows.Controls;

namespace TelleRen.AdvancedFeatures.Views
{
    public partial class WebcamProtectionButtonView : Button
    {
        public WebcamProtectionButtonView()
        {
            InitializeComponent();
        }
    }
}
