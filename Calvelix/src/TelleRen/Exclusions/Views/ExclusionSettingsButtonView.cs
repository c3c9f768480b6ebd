/*
 * User control whose code-behind does nothing beyond loading its markup.
 */
using System.Windows.Controls;

namespace TelleRen.Exclusions.Views;

public partial class ExclusionSettingsButtonView : UserControl
{
    public ExclusionSettingsButtonView() => InitializeComponent();
}
