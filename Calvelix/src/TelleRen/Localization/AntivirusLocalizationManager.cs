using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings.Events;
using Calvelix.Infrastructure.Antivirus.Clients;

namespace TelleRen.Localization;

/// <summary>
/// Passes the app's language on to the antivirus service whenever the user changes it, so the
/// service's own texts follow the app.
/// </summary>
public class AntivirusLocalizationManager : IHandle<LanguageChanged>
{
    private readonly ILocalizationClient _localizationClient;

    public AntivirusLocalizationManager(ILocalizationClient localizationClient)
    {
        _localizationClient = localizationClient;
    }

    public async Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
    {
        await _localizationClient.UpdateLanguage(message.Culture.Name);
    }
}
