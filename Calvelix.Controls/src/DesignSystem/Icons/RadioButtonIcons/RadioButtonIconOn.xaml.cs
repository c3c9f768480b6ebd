/*
 * Code-behind that builds the RadioButtonIconOn user control from its XAML by calling
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.RadioButtonIcons;

public partial class RadioButtonIconOn : UserControl
{
    public RadioButtonIconOn()
    {
        this.InitializeComponent();
    }
}
