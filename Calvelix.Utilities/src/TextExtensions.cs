namespace Calvelix.Utilities;

/// <summary>
/// String helpers the antivirus service calls.
/// </summary>
public static class TextExtensions
{
    /// <summary>
    /// Splits at the last occurrence of the separator into the part before and the part after it;
    /// without the separator the whole text is the only part.
    /// </summary>
    public static string[] SplitOnLast(this string text, char separator)
    {
        var index = text.LastIndexOf(separator);
        return index < 0 ? [text] : [text[..index], text[(index + 1)..]];
    }
}
