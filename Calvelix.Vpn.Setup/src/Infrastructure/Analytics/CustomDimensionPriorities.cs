/*
 * Holds one string constant used as an analytics custom dimension key.
 */
namespace Calvelix.Infrastructure.Analytics
{
    public static class CustomDimensionPriorities
    {
        public const string AnonymousDedicatedIP = "dp70";
    }
}
