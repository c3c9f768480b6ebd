/*
 * A plain user control whose constructor only builds the element tree from its XAML, adding no
 * other code.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Illustrations.Branding.Antivirus
{
    /// <summary>
    /// Interaction logic for TelleRenLogoLM.xaml
    /// </summary>
    public partial class TelleRenLogoLM : UserControl
    {
        public TelleRenLogoLM()
        {
            InitializeComponent();
        }
    }
}
