using System.Windows.Controls;

namespace TelleRen.Setup.Views;

public partial class AntivirusSetupMainView : UserControl
{
    /// <summary>
    /// InitializeComponent loads the paired XAML markup; this code-behind adds nothing else.
    /// </summary>
    public AntivirusSetupMainView()
    {
        InitializeComponent();
    }
}
