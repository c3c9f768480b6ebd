using System.Windows.Controls;

namespace TelleRen.Settings.Views
{
    public partial class RealtimeProtectionToggleView : UserControl
    {
    }
}
