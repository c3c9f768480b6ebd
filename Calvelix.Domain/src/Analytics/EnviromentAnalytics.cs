/*
 * Exposes a single string constant grouped under a nested Labels class.
 */
namespace Calvelix.Domain.Analytics;

public class EnviromentAnalytics
{
    public static class Labels
    {
        public const string UpdateNetVersion = "UpdateNetVersion";
    }
}
