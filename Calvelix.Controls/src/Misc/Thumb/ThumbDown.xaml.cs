namespace Calvelix.Controls.Misc.Thumb;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for ThumbDown.xaml
/// </summary>
public partial class ThumbDown : UserControl
{
    /// <summary>
    /// Builds the thumb-down icon from its XAML; there is no code-side state.
    /// </summary>
    public ThumbDown() => this.InitializeComponent();
}
