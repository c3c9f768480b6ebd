/*
 * WPF user control whose constructor only loads the layout declared in XAML.
 */
using System.Windows.Controls;

namespace TelleRen.VirusDatabase.Views;

public partial class VirusDatabaseSettingsView : UserControl
{
    public VirusDatabaseSettingsView()
    {
        InitializeComponent();
    }
}
