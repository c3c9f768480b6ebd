using System.Windows.Controls;

namespace Calvelix.Settings.VpnSettings.AutoConnect.Views;

public partial class LocationServiceAccessRequestView : UserControl
{
    public LocationServiceAccessRequestView()
    {
        // Loads the XAML. Caliburn.Micro pairs this view with its view model by name.
        InitializeComponent();
    }
}
