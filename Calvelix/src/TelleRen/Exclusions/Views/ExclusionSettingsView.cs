/*
 * Settings user control; its code-behind only calls InitializeComponent to build the markup.
 */
using System.Windows.Controls;

namespace TelleRen.Exclusions.Views;

public partial class ExclusionSettingsView : UserControl
{
    public ExclusionSettingsView() => InitializeComponent();
}
