using System.Windows.Controls;

namespace Calvelix.Controls.Misc.InputFieldIcons;

/// <summary>
/// Interaction logic for DeleteIcon.xaml
/// </summary>
public partial class DeleteIcon : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from DeleteIcon.xaml, and it has no other state.
    /// </summary>
    public DeleteIcon()
    {
        InitializeComponent();
    }
}
