/*
 * Finds the zero-based position of a node in a linked list by walking forward from the head and
 * counting.
 */
using System.Collections.Generic;

namespace Calvelix.Utilities.Extensions
{
    public static class LinkedListExtensions
    {
        public static int IndexOf<T>(this LinkedList<T> list, LinkedListNode<T> node)
        {
            // A null list or null node gives -1, the same result as not found.
            if (list == null || node == null)
                return -1;

            var index = 0;
            var current = list.First;
            while (current != null)
            {
                // Nodes are matched by reference, so a node with an equal value from another list
                // never matches and gives -1.
                if (ReferenceEquals(current, node))
                    return index;

                current = current.Next;
                index++;
            }

            return -1;
        }
    }
}
