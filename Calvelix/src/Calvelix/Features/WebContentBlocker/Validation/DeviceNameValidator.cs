/*
 * Returns null for a valid device name, or a localized error text. The checks run in order (blank,
 * longer than 30 characters, disallowed characters), and the first failure wins.
 */
using System.Text.RegularExpressions;
using Calvelix.Application.Resources;

namespace Calvelix.Features.WebContentBlocker.Validation;

public static partial class DeviceNameValidator
{
    public static string? Validate(string deviceName)
    {
        if (string.IsNullOrWhiteSpace(deviceName))
        {
            return Texts.WebContentBlocker_DeviceNameRequired;
        }

        if (deviceName.Length > 30)
        {
            return Texts.WebContentBlocker_DeviceNameTooLong;
        }
        
        if (!DeviceNameRegex().IsMatch(deviceName))
        {
            return Texts.WebContentBlocker_DeviceNameInvalid;
        }

        return null;
    }

    /// <summary>
    /// Anchored at both ends, so every character must be a word character, dot, hyphen or space.
    /// "Office-PC 2" passes and "PC#1" fails.
    /// </summary>
    [GeneratedRegex(@"^[\w.\- ]+$")]
    private static partial Regex DeviceNameRegex();
}
