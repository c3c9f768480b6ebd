using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Subscription;

/// <summary>
/// Interaction logic for BinocularsIcon.xaml
/// </summary>
public partial class BinocularsIcon
{
    public BinocularsIcon()
    {
        InitializeComponent();
    }
}
