using System;

namespace Calvelix.Application.Modules
{
    public static class TapExtensions
    {
        /// <summary>
        /// Runs the action on the value and returns the same value, for use inside registrations.
        /// </summary>
        public static T Tap<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }
    }
}
