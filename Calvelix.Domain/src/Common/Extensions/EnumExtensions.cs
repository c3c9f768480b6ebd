/*
 * Finds an enum member by the name its ToString gives and returns that member's first
 * non-inherited TAttributeType attribute, or null when there is none.
 */
using System.Reflection;

namespace Calvelix.Domain.Common.Extensions
{
    public static class EnumExtensions
    {
        public static TAttributeType? GetAttribute<T, TAttributeType>(this T enumItem)
        {
            // A value with no single named member, such as a combination of flags, matches no
            // member, so the result is null.
            MemberInfo? memberInfo = typeof(T).GetMember(enumItem!.ToString()!).FirstOrDefault();
            return (TAttributeType?)memberInfo?.GetCustomAttributes(typeof(TAttributeType), false).FirstOrDefault();
        }
    }
}
