/*
 * ArrayOf returns its params array unchanged, so a call such as ArrayOf(1, 2) builds an array
 * inline.
 */
namespace Calvelix.Utilities
{
    public static class ArrayMethods
    {
        public static T[] ArrayOf<T>(params T[] items) => items;
    }
}
