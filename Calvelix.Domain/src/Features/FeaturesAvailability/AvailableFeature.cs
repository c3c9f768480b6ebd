/*
 * Product features whose availability can be queried; Vpn is the default value.
 */
namespace Calvelix.Domain.Features.FeaturesAvailability;

public enum AvailableFeature
{
    Vpn,
    Search,
    Alert,
    Antivirus,
    DedicatedIp,
    AlternativeId,
    AlternativeIdPhoneNumber,
    WebContentBlocker,
    EmailScamChecker
}
