/*
 * Defines the feature list and a four-state feature state whose default value, 0, is Unhandled.
 */
namespace Calvelix.Domain.Features
{
    public enum AvailableFeature
    {
        Vpn,
        Search,
        Alert,
        Antivirus,
        DedicatedIp
    }

    public enum FeatureState
    {
        Unhandled,
        NotApplicable,
        On,
        Off
    }
}
