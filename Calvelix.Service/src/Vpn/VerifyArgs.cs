using System;

namespace Calvelix.Vpn
{
    internal static class VerifyArgs
    {
        public static void NotNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void NotNullOrEmpty(string value, string name)
        {
            NotNull(value, name);
            if (value.Length == 0)
            {
                throw new ArgumentException("Value cannot be empty.", name);
            }
        }
    }

    internal static class Guard
    {
        public static void ArgumentNotNull(object value, string name, string message)
        {
            if (value == null)
            {
                throw message == null ? new ArgumentNullException(name) : new ArgumentNullException(name, message);
            }
        }
    }
}
