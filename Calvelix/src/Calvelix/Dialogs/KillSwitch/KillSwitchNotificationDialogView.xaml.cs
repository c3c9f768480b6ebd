using System.Windows.Controls;

namespace Calvelix.Dialogs.KillSwitch;

public partial class KillSwitchNotificationDialogView : UserControl
{
    /// <summary>
    /// The code-behind only loads the XAML; the view model holds the behaviour.
    /// </summary>
    public KillSwitchNotificationDialogView()
    {
        InitializeComponent();
    }
}
