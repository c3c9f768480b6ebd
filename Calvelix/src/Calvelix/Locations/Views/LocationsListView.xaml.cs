/*
 * Code-behind for a WPF user control built from XAML that also hooks the preview mouse-wheel event
 * in its constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Calvelix.Domain.Locations;
using System.Windows.Controls.Primitives;

namespace Calvelix.Locations.Views
{
    public partial class LocationsListView : UserControl
    {
        public LocationsListView()
        {
            this.InitializeComponent();

            // PreviewMouseWheel tunnels down from this control, so the handler sees wheel input
            // before its child elements do.
            PreviewMouseWheel += LocationsListView_PreviewMouseWheel;
        }

        private async void LocationsListView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {

        }
    }
}
