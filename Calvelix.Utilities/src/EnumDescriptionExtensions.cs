using System;
using System.ComponentModel;
using System.Reflection;

namespace Calvelix.Utilities;

public static class EnumDescriptionExtensions
{
    /// <summary>
    /// The member's [Description] text; a member without one gives its name.
    /// </summary>
    public static string ToDescription(this Enum value)
    {
        var member = value.GetType().GetField(value.ToString());
        return member?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
    }
}
