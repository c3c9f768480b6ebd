/*
 * A translation whose text is always empty and whose translate methods do nothing.
 */
namespace Calvelix.Application.Languages
{
    public class EmptyTranslation : ITranslation
    {
        public string Text => string.Empty;

        public void Translate()
        {
        }

        public void TranslateWithArgs(params object[] args)
        {
        }

        public override string ToString() => Text;
    }
}
