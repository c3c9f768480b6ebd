/*
 * Derives a WPF FlowDirection from the current culture reported by ICultureController: RightToLeft
 * when its TextInfo is right-to-left, otherwise LeftToRight.
 */
using System.Threading.Tasks;
using System.Windows;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs;

public class FlowDirectionInitializer
{
    private readonly ICultureController _cultureController;

    public FlowDirectionInitializer(ICultureController cultureController)
    {
        _cultureController = cultureController;
    }

    public async Task<FlowDirection> Initialize()
    {
        var currentCulture = await _cultureController.GetCurrentCulture();
        var textInfo = currentCulture.TextInfo;
        // For example, an Arabic culture such as ar-SA has IsRightToLeft true and gives
        // RightToLeft, while en-US gives LeftToRight.
        return textInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
    }
}
