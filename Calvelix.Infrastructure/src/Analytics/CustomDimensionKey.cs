/*
 * Holds the string keys under which analytics custom dimensions are reported; because they are
 * const, their values are copied into calling code at compile time.
 */
namespace Calvelix.Infrastructure.Analytics;

public static class CustomDimensionKey
{
    public const string AnonymousDedicatedIp = "cd70";
    public const string OsName = "cd75";
    public const string TimeZone = "cd86";
    public const string DeviceRegion = "cd89";
    public const string DeviceManufacturer = "cd76";
    public const string DeviceModel = "cd77";
    public const string WebContentBlocker = "cd90";
}
