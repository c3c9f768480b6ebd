using System.Windows.Controls;

namespace Calvelix.DedicatedIp.Views;

public partial class DedicatedIpTabView : UserControl
{
    public DedicatedIpTabView()
    {
        // The view has no code-behind logic; it only loads its XAML.
        InitializeComponent();
    }
}
