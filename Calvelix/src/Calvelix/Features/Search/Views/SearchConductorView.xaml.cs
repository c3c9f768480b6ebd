/*
 * Code-behind for the search conductor view that only loads its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Features.Search.Views;

public partial class SearchConductorView : UserControl
{
    public SearchConductorView()
    {
        InitializeComponent();
    }
}
