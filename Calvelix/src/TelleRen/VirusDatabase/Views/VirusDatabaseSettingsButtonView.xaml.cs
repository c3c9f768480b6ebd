/*
 * WPF user control with no logic beyond loading its XAML-defined content.
 */
using System.Windows.Controls;

namespace TelleRen.VirusDatabase.Views;

public partial class VirusDatabaseSettingsButtonView : UserControl
{
    public VirusDatabaseSettingsButtonView()
    {
        InitializeComponent();
    }
}
