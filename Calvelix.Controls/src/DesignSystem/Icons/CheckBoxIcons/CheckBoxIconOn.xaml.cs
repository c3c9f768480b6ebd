namespace Calvelix.Controls.DesignSystem.Icons.CheckBoxIcons;

/// <summary>
/// Interaction logic for CheckBoxIconOn.xaml
/// </summary>
public partial class CheckBoxIconOn : IconBase
{
    public CheckBoxIconOn() : base()
    {
        // Runs after IconBase's constructor, so CheckBoxIconOn.xaml markup is applied last.
        InitializeComponent();
    }
}
