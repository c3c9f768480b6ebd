/*
 * Maps favorite-list items to template resource keys. When the list serves the multihop editor,
 * every GeneralLocation and multihop Location gets the multihop creation template. Arms are tried
 * in order, so GeneralLocation is tested before the generic Location arm, and any non-Location
 * item yields null.
 */
namespace Calvelix.Locations.TemplateSelectors;

using System.ComponentModel;
using Calvelix.Domain.Locations;
using Calvelix.Locations.Enums;

[Localizable(false)]
public class FavoriteLocationTemplateSelector : LocationTemplateSelectorBase
{
    public override string GetTemplateResourceKey(object item, LocationPurpose? purpose)
    {
        bool isMultihopPurpose = purpose is LocationPurpose.MultiHopLocationEditor;
        return item switch
        {
            GeneralLocation when isMultihopPurpose => "MultihopCreationFavoriteLocationTemplate",
            Location { Type: LocationType.MultiHop } when isMultihopPurpose => "MultihopCreationFavoriteLocationTemplate",
            Location { Type: LocationType.MultiHop } when !isMultihopPurpose => "MultihopFavoriteLocationTemplate",
            Location => "FavoriteLocationTemplateNew",
            _ => null
        };
    }
}
