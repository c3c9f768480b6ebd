using System.Windows.Controls;

namespace TelleRen.Scheduler.Views;

public partial class SchedulerView : UserControl
{
    /// <summary>
    /// Paired with SchedulerViewModel by Caliburn.Micro's naming; it has no logic of its own.
    /// </summary>
    public SchedulerView()
    {
        InitializeComponent();
    }
}
