/*
 * Checks whether a location matches typed search text. The text is lowercased and split on spaces
 * and hyphens, and every term must match the location in one of four ways: as a substring of its
 * word initials, as its country code, as its transit location's country code, or as the start of
 * one of its words. The word list is rebuilt on each call from localized country names, the
 * connection name, the name, the translated country and the transit connection name.
 */
using System.Globalization;
using NLog;
using Calvelix.Application.Resources.Geo;
using Calvelix.Domain.Locations;

namespace Calvelix.Locations;

public class LocationSearch
{
	public static bool IsLocationFitForSearchTerm(Location location, string searchTerm)
	{
		// Only the exact string "p2p", compared after lowercasing but before trimming, takes this
		// shortcut and matches on the P2P flag alone.
		searchTerm = searchTerm.ToLower(CultureInfo.InvariantCulture);
		if (searchTerm == "p2p")
		{
			return location.IsP2P;
		}

		string[] locationWords = GetLocationWords(location);
		// Every term must match, so "ne am" needs both "ne" and "am" to hit. Whitespace-only text
		// gives no terms, and All then returns true.
		return
			searchTerm
				.Trim()
				.Split(_separators, StringSplitOptions.RemoveEmptyEntries)
				.All(term => IsAcronymOfLocation(term, locationWords) ||
				             IsCountryCode(term, location.Code) ||
				             (location.TransitLocation.HasValue && IsCountryCode(term, location.TransitLocation.Value.Code)) ||
				             IsStartOfAnyLocationWord(term, locationWords));
	}

	/// <summary>
	/// Union drops duplicates case-sensitively and keeps the order in which words are first seen,
	/// which sets the order of initials used by the acronym test.
	/// </summary>
	private static string[] GetLocationWords(Location location) =>
		new List<string>()
			.Union(TryAddCountryNames(location))
			.Union(location.ConnectionName.Split(_separators, StringSplitOptions.RemoveEmptyEntries))
			.Union(location.Name.Split(_separators, StringSplitOptions.RemoveEmptyEntries))
			.Union(location.TranslatedCountry?.Split(_separators, StringSplitOptions.RemoveEmptyEntries) ?? [])
			.Union(TryAddTransitLocationWords(location))
			.ToArray();

	private static string[] TryAddCountryNames(Location location)
	{
		var packedList = new List<string>();
		// Looked up with the current UI culture, so the name added here follows the UI language.
		string[]? currentCulture = Geo.ResourceManager.GetString(location.Code, CultureInfo.CurrentUICulture)?
			.Split(_separators, StringSplitOptions.RemoveEmptyEntries);
		if (currentCulture is not null)
		{
			packedList.AddRange(currentCulture);
		}

		// Extra names are added only for non-English UI languages, so the English country name
		// still matches there.
		if (!CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("en", StringComparison.Ordinal))
		{
			string[]? enCulture = Geo.ResourceManager.GetString(location.Code, new CultureInfo("en"))?
				.Split(_separators, StringSplitOptions.RemoveEmptyEntries);
			string[]? invariantCulture = Geo.ResourceManager.GetString(location.Code, CultureInfo.InvariantCulture)?
				.Split(_separators, StringSplitOptions.RemoveEmptyEntries);
			// The key joins the code and the name with its spaces removed, e.g. code "US" and name
			// "New York" give "US_NewYork".
			string[]? extraCountriesEntries = Geo.ResourceManager.GetString(location.Code + "_" + location.Name.Replace(" ", ""), CultureInfo.InvariantCulture)?
				.Split(_separators, StringSplitOptions.RemoveEmptyEntries);
			if (enCulture is not null)
			{
				packedList.AddRange(enCulture);
			}

			if (invariantCulture is not null)
			{
				packedList.AddRange(invariantCulture);
			}

			if (extraCountriesEntries is not null)
			{
				packedList.AddRange(extraCountriesEntries);
			}
		}

		return packedList.ToArray();
	}

	private static IEnumerable<string> TryAddTransitLocationWords(Location location) => 
		!location.TransitLocation.HasValue
			? []
			: location.TransitLocation.Value.ConnectionName.Split(_separators, StringSplitOptions.RemoveEmptyEntries);

	/// <summary>
	/// Compares two-letter codes case-insensitively. A three-letter term is also compared with
	/// RegionInfo's ISO alpha-3 name, so "nld" matches code "NL".
	/// </summary>
	private static bool IsCountryCode(string filter, string code) => 
		string.Equals(filter, code, StringComparison.OrdinalIgnoreCase) || filter.Length == 3 && IsThreeLetterCountryCode(filter, code);

	private static bool IsThreeLetterCountryCode(string filter, string code)
	{
		try
		{
			return string.Equals(filter, new RegionInfo(code).ThreeLetterISORegionName, StringComparison.OrdinalIgnoreCase);
		}
		catch (ArgumentException ex)
		{
			// An unknown region code makes RegionInfo throw, and the term then does not match.
			_logger.Warn("Couldn't create RegionInfo with a country code '" + code + "' on this PC", ex);
			return false;
		}
	}

	private static bool IsAcronymOfLocation(string filter, string[] words)
	{
		// Words are never empty, since every split drops empty entries. The initials are searched
		// as a substring: Netherlands and Amsterdam give "NA", so "na" or "a" matches.
		char[] charArray = words.Select(word => word[0]).ToArray();
		return new string(charArray).Contains(filter, StringComparison.OrdinalIgnoreCase);
	}

	private static bool IsStartOfAnyLocationWord(string term, string[] words)
	{
		string filter = term;
		return words.Any(word => word.StartsWith(filter, StringComparison.OrdinalIgnoreCase));
	}

	private static readonly char[] _separators = [' ', '-'];
	private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();
}
