namespace Calvelix.API.Enums;

public static class EnumExtensions
{
    /// <summary>
    /// Reads an API status text as an enum value, ignoring case and "_"/"-" separators, so
    /// "not_confirmed" gives NotConfirmed. An unknown or empty text gives the enum's default value.
    /// </summary>
    public static TEnum MapToEnum<TEnum>(this string value) where TEnum : struct, Enum
    {
        var name = value?.Replace("_", string.Empty).Replace("-", string.Empty);
        return Enum.TryParse<TEnum>(name, ignoreCase: true, out var result) && Enum.IsDefined(result)
            ? result
            : default;
    }
}
