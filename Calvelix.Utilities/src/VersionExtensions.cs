using System;

namespace Calvelix.Utilities;

public static class VersionExtensions
{
    /// <summary>
    /// Keeps major, minor and build (a missing build becomes 0), so 4.1.2.7 becomes 4.1.2.
    /// </summary>
    public static Version ToShortenedVersion(this Version version) =>
        new(version.Major, version.Minor, Math.Max(version.Build, 0));
}
