namespace Calvelix.Controls.Misc;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for StarIcon.xaml
/// </summary>
public partial class StarIcon : UserControl
{
    /// <summary>
    /// Builds the star from its XAML; there is no code-side state.
    /// </summary>
    public StarIcon() => this.InitializeComponent();
}
