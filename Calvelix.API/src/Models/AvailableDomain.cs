/*
 * Immutable description of a domain, holding its URL, host name and proxy flag; GetFirstTwoSymbols
 * falls back to an empty string when the URL is null.
 */
using Calvelix.Utilities;

namespace Calvelix.API.Models
{
    public class AvailableDomain
    {
        public AvailableDomain(string url, bool isProxy, string hostName) 
        {
        	Url = url;
			IsProxy = isProxy;
			HostName = hostName;
        }
        
        public string? Url { get; }
        public string? HostName { get; }
        public bool IsProxy { get; }
		public string GetFirstTwoSymbols => Url?.GetFirstTwoSymbols() ?? string.Empty;
    }
}
