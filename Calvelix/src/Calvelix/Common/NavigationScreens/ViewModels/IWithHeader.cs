/*
 * Screens that expose a header model for navigation screens.
 */
using Calvelix.Common.NavigationScreens.Models;

namespace Calvelix.Common.NavigationScreens.ViewModels;

public interface IWithHeader
{
    NavigationScreenHeaderModel HeaderModel { get; }
}
