/*
 * Chooses template keys for the top-level rows of a locations list. Group view models,
 * favorite-group filters and headers map to fixed keys, and anything else goes to a
 * LocationTemplateSelector owned by this instance. The filter template depends on whether the list
 * serves the multihop editor, which is read from the purpose the base class passes in.
 */
namespace Calvelix.Locations.TemplateSelectors;

using Calvelix.DedicatedIp.ViewModels;
using Calvelix.Locations.CustomLocation.ViewModels;
using Calvelix.Locations.Enums;
using Calvelix.Locations.Filters;
using Calvelix.Locations.ViewModels;
using System.ComponentModel;

[Localizable(false)]
public class LocationListItemTemplateSelector : LocationTemplateSelectorBase
{
    private readonly LocationTemplateSelector _locationTemplateSelector;

    public LocationListItemTemplateSelector()
    {
        _locationTemplateSelector = new LocationTemplateSelector();
    }

    public override string GetTemplateResourceKey(object item, LocationPurpose? purpose)
    {
        bool isMultihopPurpose = purpose is LocationPurpose.MultiHopLocationEditor;
        switch (item)
        {
            case OptimalLocationsViewModel:
                return "OptimalLocationsTemplate";
            case RecentLocationsViewModel:
                return "RecentLocationsTemplate";
            case DedicatedIpLocationViewModel:
                return "DedicatedIpLocationsTemplate";
            case CustomLocationListViewModel:
                return "CustomLocationsTemplate";
            // This guarded case must come before the plain ILocationsGroupFilter case, or editor
            // lists would get the regular favorites template.
            case ILocationsGroupFilter when isMultihopPurpose:
                return "MultiHopEditorFavoriteLocationListTemplate";
            case ILocationsGroupFilter:
                return "FavoriteLocationListTemplate";
            case HeaderListItem:
                return "HeaderTemplate";
            default:
                return _locationTemplateSelector.GetTemplateResourceKey(item, purpose);
        }
    }
}
