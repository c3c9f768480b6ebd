/*
 * Holds browser settings bound from configuration, currently a single timeout for search-hash
 * retrieval.
 */
namespace Calvelix.Common.Browsing.Options;

public class BrowserOptions
{
    public TimeSpan SearchHashRetrievalTimeout { get; set; }
}
