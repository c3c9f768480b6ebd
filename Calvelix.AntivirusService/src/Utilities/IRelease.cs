/*
 * Reports the release version, the build stage as a name and as an enum, and .NET Framework
 * version details.
 */
namespace Calvelix.Utilities
{
    public interface IRelease
    {
        string GetVersion();
        string GetStageName();
        Release.AppBuildStage GetStage();
        bool IsDotNetVersionSufficient();
        string TryGetDotNetFrameworkVersion();
    }
}
