namespace Calvelix.Controls.Misc.CalvelixOne;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for CalvelixOneIconsGroup.xaml
/// </summary>
public partial class CalvelixOneIconsGroup : UserControl
{
    /// <summary>
    /// Builds the icon group from its XAML; there is no code-side state.
    /// </summary>
    public CalvelixOneIconsGroup() => this.InitializeComponent();
}
