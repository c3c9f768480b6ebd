/*
 * Puts a subset of the native DNS filter calls behind an interface. StartListener takes the option
 * structs by value, while the native import needs them by ref.
 */
namespace Calvelix.Service.Features.WebContentBlocker.NativeMethods;

public interface IDnsFilterNativeMethodsWrapper
{
    sbyte StopListener();
    sbyte GetStatus();
    int StartListener(string listenAddr, DnsFilterNativeMethods.ResolveOptions dnsOpts, DnsFilterNativeMethods.FilterOptions filterOpts, DnsFilterNativeMethods.LoggerFunction loggerFn);
    int SetCategories(ulong categories);
    int SetCredentials(string credentials);
    int SetResolverAddress(string resolverAddr);
    void ClearCache();
}
