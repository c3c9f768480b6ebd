/*
 * Code-behind that builds the RadioButtonIconOff user control from its XAML by calling
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.RadioButtonIcons;

public partial class RadioButtonIconOff : UserControl
{
    public RadioButtonIconOff()
    {
        this.InitializeComponent();
    }
}
