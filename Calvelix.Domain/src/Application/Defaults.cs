/*
 * Holds "en" as the default culture name for the application.
 */
namespace Calvelix.Domain.Application;

public static class Defaults
{
    public const string DefaultCultureName = "en";
}
