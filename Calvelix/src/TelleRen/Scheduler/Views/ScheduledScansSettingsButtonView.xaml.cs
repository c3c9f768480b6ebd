/*
 * Code-behind for a WPF user control; its constructor just loads the XAML layout.
 */
#nullable enable
using System.Windows.Controls;

namespace TelleRen.Scheduler.Views;

public partial class ScheduledScansSettingsButtonView : UserControl
{
    public ScheduledScansSettingsButtonView()
    {
        InitializeComponent();
    }
}
