/*
 * Contract that switches language by culture name in one asynchronous call.
 */
namespace Calvelix.AntivirusService.Contracts.Localization.Hubs;

public interface ILocalizationHubSever {
    Task UpdateLanguage(string cultureName);
}
