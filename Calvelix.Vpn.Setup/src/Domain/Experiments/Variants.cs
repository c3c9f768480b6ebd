/*
 * Holds five variant constants, a to e, each the lowercase form of its name.
 */
namespace Calvelix.Domain.Experiments
{
    public static class Variants
    {
        public const string A = "a";
        public const string B = "b";
        public const string C = "c";
        public const string D = "d";
        public const string E = "e";
    }
}
