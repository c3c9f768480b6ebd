/*
 * WPF code-behind whose constructor only loads the view's XAML-defined layout.
 */
using System.Windows.Controls;
using Caliburn.Micro;

namespace Calvelix.Vpn.ServiceRestart.Views
{
    public partial class VpnServiceRestartView
    {
        public VpnServiceRestartView()
        {
            // Creates the markup-declared controls when the view is constructed.
            InitializeComponent();
        }
    }
}
