/*
 * Shows another translation's text through a composite format string in which the inner text is
 * argument {0}. For example, the format "({0})" with inner text "Hi" gives "(Hi)". The text is
 * built in the constructor and rebuilt whenever an inner translation that raises PropertyChanged
 * changes. Translate calls are forwarded to the inner translation, and its change notification
 * then causes the reformat.
 */
using System.ComponentModel;
using System.Globalization;
using Caliburn.Micro;

namespace Calvelix.Application.Languages
{
    public class FormattedTranslation : PropertyChangedBase, ITranslation
    {
        private readonly string _format;
        private readonly ITranslation _innerTranslation;

        private string _text;

        public FormattedTranslation(string format, ITranslation innerTranslation)
        {
            _format = format;
            _innerTranslation = innerTranslation;

            Format();
            SubscribeToInnerChanges();
        }

        public string Text
        {
            get => _text;
            private set => Set(ref _text, value);
        }

        public void Translate() => _innerTranslation.Translate();

        public void TranslateWithArgs(params object[] args) => _innerTranslation.TranslateWithArgs(args);

        private void Format() => Text = string.Format(CultureInfo.InvariantCulture, _format, _innerTranslation.Text);

        private void SubscribeToInnerChanges()
        {
            if (_innerTranslation is INotifyPropertyChanged innerNotifier)
            {
                // Any property change on the inner translation triggers a reformat, whichever
                // property it names.
                innerNotifier.PropertyChanged += (_, _) => Format();
            }
        }
    }
}
