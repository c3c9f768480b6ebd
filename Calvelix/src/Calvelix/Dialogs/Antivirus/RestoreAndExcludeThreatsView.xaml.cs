namespace Calvelix.Dialogs.Antivirus;

/// <summary>
/// Interaction logic for RestoreAndExcludeThreatsView.xaml
/// </summary>
public partial class RestoreAndExcludeThreatsView
{
    public RestoreAndExcludeThreatsView()
    {
    }
}
