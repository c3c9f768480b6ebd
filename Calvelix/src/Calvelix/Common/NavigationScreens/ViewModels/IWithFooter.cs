/*
 * Screens that expose a footer model for navigation screens.
 */
using Calvelix.Common.NavigationScreens.Models;

namespace Calvelix.Common.NavigationScreens.ViewModels;

public interface IWithFooter
{
    NavigationScreenFooterModel FooterModel { get; }
}
