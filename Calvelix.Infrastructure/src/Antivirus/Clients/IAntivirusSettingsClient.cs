/*
 * Reads and writes antivirus service settings, including the subscription expiry date and the
 * approve-or-reject decision on the root certificate.
 */
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IAntivirusSettingsClient
{
    Task<Result<bool>> IsNewAntivirusService();
    Task<Result<DateTime?>> GetCurrentVersionFirstStartDate();
    Task<Result> SetSubscriptionExpirationDate(DateTime? expiresAt);

    Task<Result> ApproveRootCertificate();
    Task<Result> RejectRootCertificate();
}
