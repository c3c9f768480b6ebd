/*
 * Saves the clean-web on/off flag and reads it back as a CleanWebData record.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.CleanWeb;

public interface ICleanWebRepository
{
    Task SaveCleanWebState(bool isEnabled);
    Task<CleanWebData> GetCleanWebData();
}
