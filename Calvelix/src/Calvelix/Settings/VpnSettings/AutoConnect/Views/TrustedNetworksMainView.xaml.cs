using System.Windows.Controls;

namespace Calvelix.Settings.VpnSettings.AutoConnect.Views;

/// <summary>
/// Interaction logic for TrustedNetworksMainView.xaml
/// </summary>
public partial class TrustedNetworksMainView : UserControl
{
    public TrustedNetworksMainView()
    {
        // Builds ActiveItem, which Caliburn.Micro binds by name to the active sub-screen.
        InitializeComponent();
    }
}
