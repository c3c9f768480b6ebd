using System.Windows.Controls;

namespace TelleRen.RealtimeProtection.Views;

public partial class RealtimeProtectionToggleView: UserControl
{
}
