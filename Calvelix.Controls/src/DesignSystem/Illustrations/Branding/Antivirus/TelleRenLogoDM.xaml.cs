/*
 * A plain user control that only loads its XAML-declared content and defines no properties or
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Illustrations.Branding.Antivirus
{
    /// <summary>
    /// Interaction logic for TelleRenLogoDM.xaml
    /// </summary>
    public partial class TelleRenLogoDM : UserControl
    {
        public TelleRenLogoDM()
        {
            InitializeComponent();
        }
    }
}
