/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace TelleRen.Restart.Views
{
    public partial class AntivirusServiceRestartView : UserControl
    {
        public AntivirusServiceRestartView()
        {
            InitializeComponent();
        }
    }
}
