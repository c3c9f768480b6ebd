using System.Windows;

namespace Calvelix.DedicatedIp.Views;

/// <summary>
/// Interaction logic for DedicatedIpActivationView.xaml
/// </summary>
public partial class DedicatedIpActivationView
{
    public DedicatedIpActivationView()
    {
        InitializeComponent();
    }
}
