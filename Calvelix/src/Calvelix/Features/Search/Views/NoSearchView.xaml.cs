/*
 * Code-behind for the search placeholder view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Features.Search.Views;

public partial class NoSearchView : UserControl
{
    public NoSearchView()
    {
        InitializeComponent();
    }
}
