namespace Calvelix.Controls.Misc.CalvelixOne;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for CalvelixOneLogo.xaml
/// </summary>
public partial class CalvelixOneLogo : UserControl
{
    /// <summary>
    /// Builds the logo from its XAML; there is no code-side state.
    /// </summary>
    public CalvelixOneLogo() => this.InitializeComponent();
}
