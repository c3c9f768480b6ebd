/*
 * Defines the lowercase string values that name a device state.
 */
namespace Calvelix.API.Models.WebContentBlocker;

public static class DeviceStates
{
    public const string Active = "active";
    public const string Error = "error";
}
