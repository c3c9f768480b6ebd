/*
 * The static import lets AppBuildStage, a member type of Release, be named here unqualified.
 */
using static Calvelix.Utilities.Release;

namespace Calvelix.Utilities;

public interface IRelease
{
    string GetVersion();

    string GetStageName();

    AppBuildStage GetStage();

    bool IsDotNetVersionSufficient();

    string? TryGetDotNetFrameworkVersion();
}
