namespace Calvelix.Common.NavigationScreens.ViewModels;

/// <summary>
/// A modal screen that keeps running when left: its frame offers to minimize it instead of
/// closing it.
/// </summary>
public interface IMinimizable
{
}
