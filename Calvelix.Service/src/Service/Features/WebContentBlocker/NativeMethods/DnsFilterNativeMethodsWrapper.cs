/*
 * Thin instance wrapper over the static DnsFilterNativeMethods calls, implementing
 * IDnsFilterNativeMethodsWrapper so callers can depend on an interface instead of the static
 * class. Each method forwards its arguments unchanged and returns the native status value as is,
 * adding no validation, error translation or state of its own.
 */
namespace Calvelix.Service.Features.WebContentBlocker.NativeMethods
{
    public class DnsFilterNativeMethodsWrapper : IDnsFilterNativeMethodsWrapper
    {
        public sbyte StopListener()
        {
            return DnsFilterNativeMethods.StopListener();
        }

        public sbyte GetStatus()
        {
            return DnsFilterNativeMethods.GetStatus();
        }

        public int StartListener(
            string listenAddr,
            DnsFilterNativeMethods.ResolveOptions dnsOpts,
            DnsFilterNativeMethods.FilterOptions filterOpts,
            DnsFilterNativeMethods.LoggerFunction loggerFn)
        {
            // The option values arrive by value, so these refs point at this method's own
            // parameter variables; anything the native call writes through them never reaches the
            // caller's variables.
            return DnsFilterNativeMethods.StartListener(
                listenAddr,
                ref dnsOpts,
                ref filterOpts,
                loggerFn);
        }

        public int SetCategories(ulong categories)
        {
            return DnsFilterNativeMethods.SetCategories(categories);
        }

        public int SetCredentials(string credentials)
        {
            return DnsFilterNativeMethods.SetCredentials(credentials);
        }

        public int SetResolverAddress(string resolverAddr)
        {
            return DnsFilterNativeMethods.SetResolverAddress(resolverAddr);
        }

        public void ClearCache()
        {
            DnsFilterNativeMethods.ClearCache();
        }
    }
}
