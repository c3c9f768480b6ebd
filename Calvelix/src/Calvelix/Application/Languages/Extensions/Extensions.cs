/*
 * Wraps a translation so that its text is placed into the format string as argument {0}.
 */
namespace Calvelix.Application.Languages.Extensions
{
    public static class Extensions
    {
        public static ITranslation Format(this ITranslation translation, string format)
        {
            return new FormattedTranslation(format, translation);
        }
    }
}
