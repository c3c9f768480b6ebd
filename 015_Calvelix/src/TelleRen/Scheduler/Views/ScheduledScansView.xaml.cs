#nullable enable
using System.Windows.Controls;

namespace TelleRen.Scheduler.Views;

public partial class ScheduledScansView : UserControl
{
    /// <summary>
    /// Markup is empty; Caliburn.Micro locates this view by its name.
    /// </summary>
    public ScheduledScansView()
    {
        InitializeComponent();
    }
}
