/*
 * Builds display text for a phone number: empty for null, a US pattern for numeric US numbers, and
 * otherwise the raw value after a plus.
 */
using Calvelix.Domain.AlternativeId.Models;
using System.Globalization;

namespace Calvelix.Application.Formatters;

public static class PhoneNumberFormatter
{
    public static string FormatNumber(AlternativeIdPhoneNumber? alternativeIdPhoneNumber)
    {
        if (alternativeIdPhoneNumber is null)
            return string.Empty;

        if (!long.TryParse(alternativeIdPhoneNumber.Number, NumberStyles.Any, CultureInfo.InvariantCulture, out var phoneNumber))
            return "+" + alternativeIdPhoneNumber.Number;

        // The leftmost # takes any extra leading digits, so 11234567890 becomes "+1 (123)
        // 456-7890".
        return alternativeIdPhoneNumber.Country == "US"
            ? $"{phoneNumber:+# (###) ###-####}"
            : "+" + alternativeIdPhoneNumber.Number;
    }
}
