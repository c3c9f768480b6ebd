using System.Windows.Controls;

namespace TelleRen.TrustedApps.Views;

public partial class EmptyTrustedAppListView : UserControl
{
    public EmptyTrustedAppListView()
    {
        // InitializeComponent loads the XAML for this view. There is no other logic here.
        InitializeComponent();
    }
}
