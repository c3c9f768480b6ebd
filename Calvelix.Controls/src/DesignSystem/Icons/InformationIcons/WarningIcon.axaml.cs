/*
 * IconBase icon that loads its markup and defaults to 64 by 64 units.
 */
using System.Windows;

namespace Calvelix.Controls.DesignSystem.Icons.InformationIcons;

public partial class WarningIcon : IconBase
{
    /// <summary>
    /// These defaults apply to this type only, and an explicit Width or Height still wins.
    /// </summary>
    static WarningIcon()
    {
        WidthProperty.OverrideMetadata(typeof(WarningIcon), new FrameworkPropertyMetadata(64d));
        HeightProperty.OverrideMetadata(typeof(WarningIcon), new FrameworkPropertyMetadata(64d));
    }

    public WarningIcon()
    {
        InitializeComponent();
    }
}
