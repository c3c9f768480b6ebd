/*
 * Sends the chosen culture name to the localization hub in one call and returns the hub's Result
 * task directly. The name is not checked or changed here.
 */
using Calvelix.AntivirusService.Contracts.Localization.Hubs;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class LocalizationClient : ILocalizationClient
{
    private readonly IAntivirusHubConnection _connection;

    public LocalizationClient(IAntivirusHubConnection connection)
    {
        _connection = connection;
    }

    public Task<Result> UpdateLanguage(string cultureName)
    {
        return _connection.LocalizationHub.Invoke(c => c.UpdateLanguage(cultureName));
    }
}
