/*
 * Looks up a Texts resource by key in the current Texts.Culture and, when arguments are present,
 * formats it with them. The result goes into Text, which raises PropertyChanged through Caliburn's
 * Set. Translate repeats the lookup, which refreshes the text after a culture change.
 * TranslateWithArgs also replaces the stored arguments used by later calls.
 */
using System.Globalization;
using System.Linq;
using Caliburn.Micro;
using Calvelix.Application.Resources;

namespace Calvelix.Application.Languages
{
    public class Translation : PropertyChangedBase, ITranslation
    {
        private readonly string _translationKey;

        private object[] _args;
        private string _text;

        public Translation(string translationKey, object[] args)
        {
            _translationKey = translationKey;
            _args = args;

            Translate();
        }

        public static ITranslation Empty { get; } = new EmptyTranslation();

        public string Text
        {
            get => _text;
            private set => Set(ref _text, value);
        }

        public void Translate() => TranslateWithArgs(_args);

        public void TranslateWithArgs(params object[] args)
        {
            _args = args;
            // With no arguments the resource text is used without formatting, so any braces in it
            // stay as they are.
            Text = args.Any()
                ? string.Format(CultureInfo.InvariantCulture, GetTranslatedText(), args)
                : GetTranslatedText();
        }

        public override string ToString() => Text;

        private string GetTranslatedText() => Texts.ResourceManager.GetString(_translationKey, Texts.Culture);
    }
}
