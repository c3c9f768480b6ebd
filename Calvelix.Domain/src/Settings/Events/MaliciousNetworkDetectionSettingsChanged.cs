/*
 * Immutable message holding the whole malicious network detection settings object, set once at
 * construction.
 */
namespace Calvelix.Domain.Settings.Events;

public class MaliciousNetworkDetectionSettingsChanged
{
    public MaliciousNetworkDetectionSettingsChanged(MaliciousNetworkDetectionSettings settings)
    {
        Settings = settings;
    }

    public MaliciousNetworkDetectionSettings Settings { get; }
}
