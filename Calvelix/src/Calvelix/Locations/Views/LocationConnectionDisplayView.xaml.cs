/*
 * Code-behind for a WPF user control whose layout and bindings live in the paired XAML.
 */
using Calvelix.Domain.VPN;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Locations.Views
{
    /// <summary>
    /// Interaction logic for LocationConnectionDisplayView.xaml
    /// </summary>
    public partial class LocationConnectionDisplayView : UserControl
    {
        public LocationConnectionDisplayView()
        {
            // Builds the control's elements from that XAML.
            this.InitializeComponent();
        }
    }
}
