/*
 * Reads the stored restricted mode state as one RestrictedModeData record and replaces it whole.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.RestrictedMode;

public interface IRestrictedModeRepository
{
    Task<RestrictedModeData> GetRestrictedMode();
    Task UpdateRestrictedMode(RestrictedModeData restrictedModeData);
}
