/*
 * Returns the CPU model as a string.
 */
namespace Calvelix.Infrastructure.System.Providers
{
    public interface ICpuInfoProvider
    {
        string GetCpuModel();
    }
}
