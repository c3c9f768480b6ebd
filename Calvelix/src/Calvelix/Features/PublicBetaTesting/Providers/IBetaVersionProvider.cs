/*
 * Synchronous yes/no check on whether this is a beta version.
 */
namespace Calvelix.Features.PublicBetaTesting.Providers
{
    public interface IBetaVersionProvider
    {
        bool IsBetaVersion();
    }
}
