/*
 * Network kinds; Null is the zero value, so default(NetworkTypeValue) is Null.
 */
namespace Calvelix.Utilities.Network;

public enum NetworkTypeValue
{
    Null = 0,
    Ethernet = 1,
    WiFi = 2
}
