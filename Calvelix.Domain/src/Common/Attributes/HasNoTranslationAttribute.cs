/*
 * Marker attribute with no members, allowed on any code element.
 */
using System;

namespace Calvelix.Domain.Common.Attributes
{
    [AttributeUsage(AttributeTargets.All)]
    public class HasNoTranslationAttribute : Attribute
    {
    }
}
