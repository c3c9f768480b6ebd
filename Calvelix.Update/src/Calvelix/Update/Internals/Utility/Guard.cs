using System;

namespace Calvelix.Update.Internals.Utility
{
    internal static class Guard
    {
        /// <summary>
        /// The class constraint keeps out value types, which can never be null.
        /// </summary>
        public static void NotNull<T>(T arg, string argName)
            where T : class
        {
            if (arg == null)
            {
                throw new ArgumentNullException(argName);
            }
        }

        /// <summary>
        /// Both null and "" are rejected.
        /// </summary>
        public static void NotEmpty(string arg, string argName)
        {
            if (string.IsNullOrEmpty(arg))
            {
                throw new ArgumentException($"{argName} cannot be null or empty.", argName);
            }
        }
    }
}
