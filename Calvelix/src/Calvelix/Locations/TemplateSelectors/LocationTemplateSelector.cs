/*
 * Picks template keys for single location entries from their type and the list purpose. Dedicated
 * IP locations get their own template under any purpose. A multihop location gets the
 * delete-button template only in Connection lists and the without-delete variant elsewhere,
 * including when purpose is null.
 */
namespace Calvelix.Locations.TemplateSelectors;

using System.ComponentModel;
using Calvelix.Domain.Locations;
using Calvelix.Locations.Enums;

[Localizable(false)]
public class LocationTemplateSelector : LocationTemplateSelectorBase
{
    public override string GetTemplateResourceKey(object item, LocationPurpose? purpose)
    {
        bool isMultihopPurpose = purpose is LocationPurpose.MultiHopLocationEditor;
        switch (item)
        {
            case GeneralLocation when isMultihopPurpose:
                return "MultihopCreationLocationTemplate";
            case GeneralLocation:
                return "GeneralLocationTemplateNew";
            case Location x:
                switch (x.Type)
                {
                    case LocationType.DedicatedIp:
                        return "DedicatedIpLocationTemplate";
                    default:
                        if (ShouldHaveDeleteButton(purpose, x))
                        {
                            return "MultihopLocationTemplate";
                        }

                        // Example: a MultiHop location in a QuickConnectSelection list fails
                        // ShouldHaveDeleteButton and lands here, returning the without-delete key.
                        return x.Type == LocationType.MultiHop ? "MultihopLocationWithoutDeleteTemplate" : "GeneralLocationTemplateNew";
                }
            default:
                return null;
        }
    }

    private static bool ShouldHaveDeleteButton(LocationPurpose? purpose, Location location) => purpose == LocationPurpose.Connection && location.Type == LocationType.MultiHop;
}
