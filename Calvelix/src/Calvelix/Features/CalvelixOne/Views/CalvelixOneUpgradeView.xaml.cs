using System.Windows.Controls;

namespace Calvelix.Features.CalvelixOne.Views;

public partial class CalvelixOneUpgradeView : UserControl
{
    /// <summary>
    /// Content is resolved by Caliburn.Micro from the bound view model.
    /// </summary>
    public CalvelixOneUpgradeView()
    {
        InitializeComponent();
    }
}
