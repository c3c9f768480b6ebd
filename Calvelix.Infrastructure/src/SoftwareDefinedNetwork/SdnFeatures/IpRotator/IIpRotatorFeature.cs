namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator;

/// <summary>
/// Marker interface, so the rotator can be injected and compared apart from multi-hop.
/// </summary>
public interface IIpRotatorFeature : ISdnFeature
{
}
