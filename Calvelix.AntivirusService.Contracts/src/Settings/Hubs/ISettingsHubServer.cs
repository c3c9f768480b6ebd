/*
 * Asynchronous settings contract; the date argument and date result are nullable, so null must be
 * handled in both directions.
 */
namespace Calvelix.AntivirusService.Contracts.Settings.Hubs;

public interface ISettingsHubServer {
    Task SetSubscriptionExpirationDate(DateTime? expiresAt);
    Task<bool> IsNewAntivirusService();
    Task<DateTime?> GetCurrentVersionFirstStartDate();
    Task ApproveRootCertificate();
    Task RejectRootCertificate();
}
