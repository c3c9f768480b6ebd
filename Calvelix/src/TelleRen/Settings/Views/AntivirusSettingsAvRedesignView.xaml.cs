/*
 * Code-behind that only loads the XAML for the antivirus settings view.
 */
using System.Windows.Controls;

namespace TelleRen.Settings.Views;

public partial class AntivirusSettingsAvRedesignView : UserControl
{
    public AntivirusSettingsAvRedesignView()
    {
        InitializeComponent();
    }
}
