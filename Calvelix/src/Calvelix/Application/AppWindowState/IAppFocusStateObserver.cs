/*
 * Reports app focus either as a two-value state or as a foreground boolean.
 */
namespace Calvelix.Application.AppWindowState;

public enum AppFocusState
{
    Focused,
    NotFocused
}

public interface IAppFocusStateObserver
{
    bool IsAppInForeground();
    AppFocusState FocusState { get; }
}
