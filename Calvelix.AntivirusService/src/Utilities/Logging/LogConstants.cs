/*
 * Holds one shared constant, the name string for a log filter.
 */
namespace Calvelix.Utilities.Logging
{
    public static class LogConstants
    {
        public const string RepeatedFilterName = "RepeatedFilter";
    }
}
