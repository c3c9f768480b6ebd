/*
 * Code-behind for an IconBase icon; the constructor loads the visuals defined in its markup.
 */
namespace Calvelix.Controls.DesignSystem.Icons.BasicIcons;

public partial class ChevronUpIcon : IconBase
{
    public ChevronUpIcon()
    {
        InitializeComponent();
    }
}
