/*
 * Code-behind for the search query submission view; its constructor loads its XAML markup.
 */
using Calvelix.Features.DynamicOnboarding.Views.Common;

namespace Calvelix.Features.DynamicOnboarding.Views.Search;

public partial class SearchSubmitQueryView
{
    public SearchSubmitQueryView()
    {
        InitializeComponent();
    }
}
