/*
 * Holds the experiment variant strings, the lowercase letters a to e.
 */
namespace Calvelix.Domain.Experiments;

public static class Variants
{
    public const string A = "a";
    public const string B = "b";
    public const string C = "c";
    public const string D = "d";
    public const string E = "e";
}
