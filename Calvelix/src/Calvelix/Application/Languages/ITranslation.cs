/*
 * Holds translated Text and translates it, either plainly or with supplied arguments.
 */
namespace Calvelix.Application.Languages;

public interface ITranslation
{
    string Text { get; }
    void Translate();
    void TranslateWithArgs(params object[] args);
}
