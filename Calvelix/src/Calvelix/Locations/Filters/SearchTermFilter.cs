/*
 * Combines a search-term match with a type predicate for each results list. The term check runs
 * first, and the type check runs only if the term check passes.
 */
using Calvelix.Domain.Locations;

// ReSharper disable MemberHidesStaticFromOuterClass

namespace Calvelix.Locations.Filters;

public static class SearchTermFilter
{
    public static bool IsFittingWithSearchTermAndGeneralLocation(object obj, string searchTerm,
        LocationSearch locationSearch)
    {
        return IsFittingWithSearchTerm(obj, searchTerm, locationSearch) &&
               GeneralLocationFilters.IsSearchGeneralLocation(obj);
    }

    public static bool IsFittingWithSearchTermAndStaticLocation(object obj, string searchTerm,
        LocationSearch locationSearch)
    {
        return IsFittingWithSearchTerm(obj, searchTerm, locationSearch) &&
               StaticIpLocationFilters.IsStaticIpLocation(obj);
    }

    public static bool IsFittingWithSearchTermAndMultiHopLocation(object obj, string searchTerm,
        LocationSearch locationSearch, bool isRestricted)
    {
        // A restricted user gets no multi-hop results, whatever the term.
        if (isRestricted)
        {
            return false;
        }
        return IsFittingWithSearchTerm(obj, searchTerm, locationSearch) &&
               MultiHopLocationFilters.IsMultiHopLocation(obj);
    }

    private static bool IsFittingWithSearchTerm(object obj, string searchTerm, LocationSearch locationSearch)
    {
        // A null, empty or whitespace term matches everything. Otherwise the item, or null if it
        // is not a Location, goes to the static LocationSearch check.
        return string.IsNullOrWhiteSpace(searchTerm) || LocationSearch.IsLocationFitForSearchTerm(obj as Location, searchTerm);
    }
}
