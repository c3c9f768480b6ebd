/*
 * A plain user control that only loads its XAML-declared content and adds no properties or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Illustrations.Branding.Alert
{
    /// <summary>
    /// Interaction logic for AlertLogoDM.xaml
    /// </summary>
    public partial class AlertLogoDM : UserControl
    {
        public AlertLogoDM()
        {
            InitializeComponent();
        }
    }
}
