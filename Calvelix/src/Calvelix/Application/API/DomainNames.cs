namespace Calvelix.Application.API
{
    /// <summary>
    /// Values are empty until DomainResolver.ResolveDomains runs, so the derived hosts read as
    /// "support." and so on if used before that.
    /// </summary>
    public static class DomainNames
    {
        public static string BaseDomain { get; set; }

        public static string SupportDomain => $"support.{BaseDomain}";

        public static string AccountDomain => $"account.{BaseDomain}";

        public static string MyCalvelixSubDomain { get; set; }

        /// <summary>
        /// The subdomain already ends with a dot or is empty, so a subdomain "beta" gives
        /// "beta.my.calvelix.com" and none gives "my.calvelix.com".
        /// </summary>
        public static string MyCalvelixDomain => $"{MyCalvelixSubDomain}my.{BaseDomain}";

        public static string OrderCalvelixSubDomain { get; set; }

        public static string OrderDomain => $"{OrderCalvelixSubDomain}order.{BaseDomain}";

        public static string SearchDomain => $"search.{BaseDomain}";
    }
}
