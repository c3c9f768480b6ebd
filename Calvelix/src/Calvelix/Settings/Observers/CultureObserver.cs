using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Settings.Observers;

/// <summary>
/// Knows the app's current UI culture: read and applied at startup, then kept up to date.
/// </summary>
public class CultureObserver : ICultureObserver, IInitialization, IHandle<LanguageChanged>
{
    private readonly ICultureController _cultureController;

    public CultureObserver(ICultureController cultureController)
    {
        _cultureController = cultureController;
    }

    /// <summary>
    /// Starts as the UI culture at construction, so it holds a usable value before Initialize.
    /// </summary>
    public CultureInfo Current { get; private set; } = CultureInfo.CurrentUICulture;

    public async Task Initialize()
    {
        Current = await _cultureController.GetCurrentCulture();
        // The culture is applied only at startup; LanguageChanged below only records the new
        // culture.
        _cultureController.ChangeCulture(Current);
    }

    public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
    {
        Current = message.Culture;
        return Task.CompletedTask;
    }
}
