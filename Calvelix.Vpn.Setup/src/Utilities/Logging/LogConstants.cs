/*
 * Holds a shared constant naming a logging filter.
 */
namespace Calvelix.Utilities.Logging;

public static class LogConstants
{
    public const string RepeatedFilterName = "RepeatedFilter";
}
