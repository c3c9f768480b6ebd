using System.Windows;

namespace Calvelix.Dialogs.Antivirus;
/// <summary>
/// Interaction logic for RealtimeProtectionPauseView.xaml
/// </summary>
public partial class RealtimeProtectionPauseView
{
    public RealtimeProtectionPauseView()
    {
    }
}
