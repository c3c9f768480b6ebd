namespace Calvelix.Controls.Buttons;

public partial class ImageButton : System.Windows.Controls.Button
{
    /// <summary>
    /// InitializeComponent loads the paired XAML, which defines this button's look.
    /// </summary>
    public ImageButton() => InitializeComponent();
}
