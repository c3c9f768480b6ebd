/*
 * Two device states; Active is zero, so it is the enum's default value.
 */
namespace Calvelix.ServiceContracts.WebContentBlocker.Models;

public enum WebContentBlockerDeviceState
{
    Active,
    Error,
}
