/*
 * Returns total physical RAM in megabytes as a long.
 */
namespace Calvelix.Infrastructure.System.Providers;

public interface IRamInfoProvider
{
    long GetTotalPhysicalRamMegabytes();
}
