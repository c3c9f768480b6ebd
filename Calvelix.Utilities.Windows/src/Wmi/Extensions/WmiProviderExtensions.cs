/*
 * Tells whether a key maps to a string with non-whitespace content; an absent key, a null value or
 * a non-string value gives false.
 */
namespace Calvelix.Utilities.Windows.Wmi.Extensions;

public static class WmiProviderExtensions
{
    public static bool ContainsStringValue(this IReadOnlyDictionary<string, object> dictionary, string key)
    {
        if (!dictionary.TryGetValue(key, out var value))
        {
            return false;
        }

        return value is string str && !string.IsNullOrWhiteSpace(str);
    }
}
