/*
 * A plain user control whose constructor only loads the content declared in its XAML, with nothing
 * else.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Illustrations.Branding.Alert
{
    /// <summary>
    /// Interaction logic for AlertLogoLM.xaml
    /// </summary>
    public partial class AlertLogoLM : UserControl
    {
        public AlertLogoLM()
        {
            InitializeComponent();
        }
    }
}
