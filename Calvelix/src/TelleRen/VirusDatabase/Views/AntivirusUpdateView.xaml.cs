/*
 * Code-behind that only loads the XAML for the antivirus update view.
 */
using System.Windows.Controls;

namespace TelleRen.VirusDatabase.Views;

public partial class AntivirusUpdateView : UserControl
{
    public AntivirusUpdateView()
    {
        InitializeComponent();
    }
}
