using System.Windows.Controls;

namespace TelleRen.Setup.Views;

public partial class AntivirusRepairRequiredView : UserControl
{
    /// <summary>
    /// InitializeComponent loads the paired XAML markup; this code-behind adds nothing else.
    /// </summary>
    public AntivirusRepairRequiredView()
    {
        InitializeComponent();
    }
}
