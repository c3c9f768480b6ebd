/*
 * Code-behind for the search view that only loads its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Features.Search.Views;

public partial class CalvelixSearchView : UserControl
{
    public CalvelixSearchView()
    {
        InitializeComponent();
    }
}
