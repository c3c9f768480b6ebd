/*
 * Wraps an ITranslation and a format string in a new FormattedTranslation and returns that
 * wrapper.
 */
using Calvelix.Application.Languages;
using Calvelix.Application.Languages.Extensions;

namespace Calvelix.Application.Languages.Extensions
{
    public static class TranslationExtensions
    {
        public static ITranslation Format(this ITranslation translation, string format)
        {
            return new FormattedTranslation(format, translation);
        }
    }

}
