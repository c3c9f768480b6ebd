namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.MultiHop;

/// <summary>
/// Adds no members to ISdnFeature; it only gives the multi-hop feature a type of its own.
/// </summary>
public interface IMultiHopFeature : ISdnFeature
{
}
