/*
 * Enumerates the app features whose availability is checked or announced, from Vpn to
 * AlternativeIdPhoneNumber.
 */
namespace Calvelix.Domain.Features;

public enum AvailableFeature
{
    Vpn,
    Search,
    Alert,
    Antivirus,
    DedicatedIp,
    AlternativeId,
    AlternativeIdPhoneNumber,
}
