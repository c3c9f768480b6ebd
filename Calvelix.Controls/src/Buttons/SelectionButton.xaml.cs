/*
 * RadioButton subclass whose appearance is defined by its companion XAML.
 */
namespace Calvelix.Controls.Buttons;

public partial class SelectionButton : System.Windows.Controls.RadioButton
{
    public SelectionButton() => InitializeComponent();
}
