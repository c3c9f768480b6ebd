/*
 * Base class for dialog view models. It carries the size limits that DialogManagerBase sets before
 * showing, and on every activation it sets FlowDirection from the current culture before the base
 * activation runs.
 */
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs;

public abstract class DialogScreen : AppScreen
{
    private readonly ICultureController _cultureController;
    private FlowDirection _flowDirection;

    public FlowDirection FlowDirection
    {
        get => _flowDirection;
        // Assigned through the base class's Set helper rather than by writing the field directly.
        set => Set(ref _flowDirection, value);
    }

    /// <summary>
    /// Plain properties without change notification; DialogManagerBase fills them in before the
    /// screen is shown.
    /// </summary>
    public double MaxWidth { get; set; }
    public double MaxHeight { get; set; }

    protected ILegacyDialogManager DialogManager { get; }

    protected DialogScreen(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager, ICultureController cultureController)
        : base(eventAggregator, analyticsController)
    {
        DialogManager = dialogManager;
        _cultureController = cultureController;
    }

    internal override async Task ActivateAsync()
    {
        // A new initializer is built on each activation, so the culture is read again every time.
        var flowDirectionInitializer = new FlowDirectionInitializer(_cultureController);
        FlowDirection = await flowDirectionInitializer.Initialize();
        await base.ActivateAsync();
    }
}
