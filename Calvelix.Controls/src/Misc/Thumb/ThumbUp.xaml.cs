namespace Calvelix.Controls.Misc.Thumb;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for ThumbUp.xaml
/// </summary>
public partial class ThumbUp : UserControl
{
    /// <summary>
    /// Builds the thumb-up icon from its XAML; there is no code-side state.
    /// </summary>
    public ThumbUp() => this.InitializeComponent();
}
