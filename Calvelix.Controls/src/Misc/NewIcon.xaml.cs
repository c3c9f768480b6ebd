namespace Calvelix.Controls.Misc;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for NewIcon.xaml
/// </summary>
public partial class NewIcon : UserControl
{
    /// <summary>
    /// InitializeComponent builds the icon from its XAML; nothing else is set.
    /// </summary>
    public NewIcon() => this.InitializeComponent();
}
