/*
 * Code-behind for a WPF user control; its constructor just loads the XAML layout.
 */
#nullable enable
using System.Windows.Controls;

namespace TelleRen.Settings.Views;

public partial class ScheduledScansSettingsView : UserControl
{
    public ScheduledScansSettingsView()
    {
        InitializeComponent();
    }
}
