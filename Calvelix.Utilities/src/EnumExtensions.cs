using System;
using System.ComponentModel;

namespace Calvelix.Utilities;

/// <summary>
/// The exception that a mapping switch throws for an enum value it has no case for.
/// </summary>
public static class EnumExtensions
{
    public static InvalidEnumArgumentException InvalidEnumException<TEnum>(this TEnum value) where TEnum : struct, Enum
    {
        return new InvalidEnumArgumentException(
            $"Unhandled {typeof(TEnum).Name} value: {value}", Convert.ToInt32(value), typeof(TEnum));
    }
}
