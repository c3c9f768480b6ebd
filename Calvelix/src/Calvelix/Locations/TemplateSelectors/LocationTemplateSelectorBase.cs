/*
 * Turns a key from the subclass into a WPF DataTemplate. The list purpose comes from the nearest
 * LocationsBaseView ancestor whose DataContext is a LocationsBaseViewModel, and is null otherwise.
 * A null item or null key returns null, which leaves WPF to its default presentation.
 */
namespace Calvelix.Locations.TemplateSelectors;

using System.Windows;
using System.Windows.Controls;
using Calvelix.Application;
using Calvelix.Controls.Extensions;
using Calvelix.DedicatedIp.ViewModels;
using Calvelix.Locations.Enums;
using Calvelix.Locations.ViewModels;

public abstract class LocationTemplateSelectorBase : DataTemplateSelector
{
    public abstract string GetTemplateResourceKey(object item, LocationPurpose? purpose);

    public sealed override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item == null)
        {
            return null;
        }

        LocationPurpose? listType = GetLocationsListPurpose(container);
        string resourceKey = GetTemplateResourceKey(item, listType);
        if (resourceKey == null)
        {
            return null;
        }

        return GetDataTemplate(resourceKey);
    }

    /// <summary>
    /// Resources are looked up from the main window. With no main window the result is null, and
    /// FindResource throws when the key is missing.
    /// </summary>
    private static DataTemplate GetDataTemplate(string resourceKey) => System.Windows.Application.Current.MainWindow?.FindResource(resourceKey) as DataTemplate;

    private static LocationPurpose? GetLocationsListPurpose(DependencyObject container) => container.FindParentOfType<Views.LocationsBaseView>()?.DataContext is LocationsBaseViewModel locationsListViewModel ? locationsListViewModel.LocationsListPurpose : null;
}
