/*
 * Fills the static DomainNames values. The base domain depends on whether the process was started
 * with the exact --testapi argument, and both optional subdomains are stored with a trailing dot.
 * Until this runs, BaseDomain is null and the composed names start with a bare prefix such as
 * "support.".
 */
using System;
using System.Linq;

namespace Calvelix.Application.API
{
    public static class DomainResolver
    {
        public static string ResolveBaseDomain()
        {
            return IsTestApi() ? "calvelixtest.com" : "calvelix.com";
        }

        public static void ResolveDomains(DomainOptions domainOptions)
        {
            DomainNames.BaseDomain = ResolveBaseDomain();
            DomainNames.MyCalvelixSubDomain = FormatSubDomain(domainOptions.MyCalvelixSubDomain);
            DomainNames.OrderCalvelixSubDomain = FormatSubDomain(domainOptions.OrderCalvelixSubDomain);

            string FormatSubDomain(string subDomain)
            {
                // Null or empty gives no prefix; "beta" becomes "beta." so the composed domain
                // reads "beta.my.<base>".
                return string.IsNullOrEmpty(subDomain) ? string.Empty : $"{subDomain}.";
            }
        }

        private static bool IsTestApi()
        {
            return Environment.GetCommandLineArgs().Contains("--testapi");
        }
    }
}
