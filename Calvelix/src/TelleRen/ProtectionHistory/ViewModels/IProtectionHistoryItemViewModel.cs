/*
 * One protection history entry: a translated title, a description and an optional click action.
 */
using Calvelix.Application.Languages;

namespace TelleRen.ProtectionHistory.ViewModels;

public interface IProtectionHistoryItemViewModel
{
    Func<Task>? ClickAction { get; }
    ITranslation Title { get; }
    string Description { get; }
}
