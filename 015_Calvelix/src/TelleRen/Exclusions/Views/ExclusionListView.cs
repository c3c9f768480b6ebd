using System.Windows.Controls;

namespace TelleRen.Exclusions.Views;

public partial class ExclusionListView : UserControl
{
    /// <summary>
    /// Builds the exclusion list's visual tree from its paired XAML.
    /// </summary>
    public ExclusionListView() => InitializeComponent();
}
