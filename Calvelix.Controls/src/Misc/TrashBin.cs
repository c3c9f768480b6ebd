using System.Windows.Controls;

namespace Calvelix.Controls.Misc;

/// <summary>
/// Interaction logic for TrashBin.xaml
/// </summary>
public partial class TrashBin
{
    /// <summary>
    /// The control's content comes entirely from its markup; this only loads it.
    /// </summary>
    public TrashBin()
    {
        InitializeComponent();
    }
}
