/*
 * Argument checks that throw ArgumentException, for an empty string, a null reference or a
 * condition with the wrong value.
 */
using System;

namespace Calvelix.Utilities
{
    public static class Guard
    {
        public static void NotEmpty(string arg, string argName, string message = null)
        {
            if (string.IsNullOrEmpty(arg))
            {
                // With no custom message, the default text names the argument.
                if (string.IsNullOrEmpty(message))
                {
                    throw new ArgumentException($"{argName} cannot be null or empty.");
                }

                throw new ArgumentException(message ?? "");
            }
        }

        public static void NotNull<T>(T arg, string argName)
            where T : class
        {
            if (arg == null)
            {
                // A null argument throws ArgumentException, not ArgumentNullException.
                throw new ArgumentException($"{argName} cannot be null.");
            }
        }

        public static void IsTrue(bool condition, string message = "")
        {
            if (!condition)
            {
                throw new ArgumentException($"Condition is not true. {message}");
            }
        }

        public static void IsFalse(bool condition, string message = "")
        {
            if (condition)
            {
                // IsFalse throws with the same text as IsTrue.
                throw new ArgumentException($"Condition is not true. {message}");
            }
        }
    }
}
