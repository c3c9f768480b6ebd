/*
 * Code-behind for a WPF user control; the constructor's InitializeComponent call builds all of its
 * elements from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Locations.Views
{
    /// <summary>
    /// Interaction logic for QuickConnectLocationView.xaml
    /// </summary>
    public partial class QuickConnectLocationView : UserControl
    {
        public QuickConnectLocationView()
        {
            this.InitializeComponent();
        }
    }
}
