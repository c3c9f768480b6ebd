/*
 * Holds a fixed text set at construction; its translate methods do nothing, so a language change
 * leaves it unchanged.
 */
namespace Calvelix.Application.Languages
{
    public class StaticTranslation : ITranslation
    {
        public StaticTranslation(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public void Translate()
        {
        }

        public void TranslateWithArgs(params object[] args)
        {
        }
    }
}
