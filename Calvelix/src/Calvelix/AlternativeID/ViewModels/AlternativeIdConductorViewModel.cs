using Calvelix.Common.Routing.ViewModels;
using Calvelix.Routing;
using Calvelix.Routing.Models;

namespace Calvelix.AlternativeID.ViewModels;

/// <summary>
/// Conductor of the AlternativeId router: the section opens on AlternativeIdMainViewModel, which
/// picks the profile or up-sell screen itself. The one main screen is kept across visits, as its
/// handlers keep it current.
/// </summary>
public class AlternativeIdConductorViewModel : MainConductorViewModelBase
{
    private readonly AlternativeIdMainViewModel _alternativeIdMainViewModel;

    protected override Type[] ScreensNotToClose { get; } = { typeof(AlternativeIdMainViewModel) };

    public AlternativeIdConductorViewModel(IGlobalRouter globalRouter, AlternativeIdMainViewModel alternativeIdMainViewModel)
        : base(globalRouter, RouterType.AlternativeId)
    {
        _alternativeIdMainViewModel = alternativeIdMainViewModel;
    }

    protected override async Task OnActivate()
    {
        await Router.StartFrom(_alternativeIdMainViewModel);
    }
}
