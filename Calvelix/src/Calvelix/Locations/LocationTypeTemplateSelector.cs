/*
 * Chooses the item template for each entry of a locations list by looking templates up by key in
 * the main window's resources. Most item types map to a single template. Favorite groups and
 * general locations switch to multi-hop editor templates, and custom locations gain a delete
 * button, depending on the list purpose read from the enclosing view's view model.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.Extensions;
using Calvelix.DedicatedIp.ViewModels;
using Calvelix.Domain.Locations;
using Calvelix.Locations.CustomLocation.ViewModels;
using Calvelix.Locations.Enums;
using Calvelix.Locations.Filters;
using Calvelix.Locations.ViewModels;
using Calvelix.Locations.Views;

namespace Calvelix.Locations
{
    public class LocationTypeTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Null items, like any type not matched below, get no template.
            if (item == null)
            {
                return null;
            }

            // With no main window every lookup yields null; WPF's FindResource throws if a key is
            // missing.
            var window = System.Windows.Application.Current.MainWindow;
            var isChainEditorTemplate = GetLocationsListPurpose(container) is LocationPurpose.MultiHopLocationEditor;

            // Arms are tried in order, so each guarded arm must stay above its unguarded fallback.
            // For example, a GeneralLocation in a MultiHopLocationEditor list gets
            // MultiHopEditorLocationTemplate and elsewhere gets GeneralLocationTemplate.
            return item switch
            {
                OptimalLocationsViewModel => window?.FindResource("OptimalLocationsTemplate") as DataTemplate,
                RecentLocationsViewModel => window?.FindResource("RecentLocationsTemplate") as DataTemplate,
                DedicatedIpLocationViewModel => window?.FindResource("DedicatedIpLocationsTemplate") as DataTemplate,
                CustomLocationListViewModel => window?.FindResource("CustomLocationsTemplate") as DataTemplate,
                ILocationsGroupFilter when isChainEditorTemplate => window?.FindResource("MultiHopEditorFavoriteLocationListTemplate") as DataTemplate,
                ILocationsGroupFilter => window?.FindResource("FavoriteLocationListTemplate") as DataTemplate,
                HeaderListItem => window?.FindResource("HeaderTemplate") as DataTemplate,
                GeneralLocation when isChainEditorTemplate => window?.FindResource("MultiHopEditorLocationTemplate") as DataTemplate,
                GeneralLocation => window?.FindResource("GeneralLocationTemplate") as DataTemplate,
                Location location when ShouldHaveDeleteButton(GetLocationsListPurpose(container), location) => window?.FindResource("LocationTemplateWithDelete") as DataTemplate,
                Location => window?.FindResource("LocationTemplate") as DataTemplate,
                _ => null
            };
        }

        /// <summary>
        /// Reads the list purpose from the DataContext of the LocationsBaseView parent found for
        /// the container; it is null when there is no such parent or its DataContext is not a
        /// LocationsBaseViewModel.
        /// </summary>
        private static LocationPurpose? GetLocationsListPurpose(DependencyObject container) =>
            (container.FindParentOfType<LocationsBaseView>()?.DataContext as LocationsBaseViewModel)?.LocationsListPurpose;

        /// <summary>
        /// True only for custom locations in a Connection-purpose list; a null purpose gives false.
        /// </summary>
        private static bool ShouldHaveDeleteButton(LocationPurpose? purpose, Location location) => purpose.HasValue && purpose.Value == LocationPurpose.Connection && location.Type == LocationType.Custom;
    }
}
