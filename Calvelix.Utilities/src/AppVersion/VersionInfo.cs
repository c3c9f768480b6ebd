/*
 * Immutable pairing of a System.Version with its release stage, exposed through IVersion.
 */
using Calvelix.Utilities.AppVersion.Models;

namespace Calvelix.Utilities.AppVersion
{
    public class VersionInfo : IVersion
    {
        public VersionInfo(System.Version version, ReleaseStage releaseStage)
        {
            Version = version;
            ReleaseStage = releaseStage;
        }

        public ReleaseStage ReleaseStage { get; }

        public System.Version Version { get; }
    }
}
