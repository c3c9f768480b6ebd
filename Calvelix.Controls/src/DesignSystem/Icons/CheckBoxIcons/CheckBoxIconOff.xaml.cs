namespace Calvelix.Controls.DesignSystem.Icons.CheckBoxIcons;

/// <summary>
/// Interaction logic for CheckBoxIconOff.xaml
/// </summary>
public partial class CheckBoxIconOff : IconBase
{
    public CheckBoxIconOff() : base()
    {
        // Builds the visuals from CheckBoxIconOff.xaml; without this call the icon stays empty.
        InitializeComponent();
    }
}
