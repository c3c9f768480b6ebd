using System.Windows.Controls;

namespace TelleRen.Scan.Views;

public partial class AntivirusMainView : UserControl
{
    public AntivirusMainView()
    {
        InitializeComponent();
    }
}
