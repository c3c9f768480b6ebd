/*
 * Empties a stack into an array in pop order, so the last item pushed comes first.
 */
using System.Collections.Generic;

namespace Calvelix.Utilities;

public static class StackExtensions
{
    public static T[] PopAll<T>(this Stack<T> stack)
    {
        var list = new List<T>(stack.Count);

        while (stack.Count > 0)
            list.Add(stack.Pop());

        return list.ToArray();
    }
}
