/*
 * Hands back the params array it receives, building arrays inline.
 */
namespace Calvelix.Utilities;

public static class ArrayMethods
{
    public static T[] ArrayOf<T>(params T[] items) => items;
}
