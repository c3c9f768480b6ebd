using System.Windows.Controls;

namespace Calvelix.Settings.Views
{
    public partial class AutoConnectSettingsView : UserControl
    {
    }
}
