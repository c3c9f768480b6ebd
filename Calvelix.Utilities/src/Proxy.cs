/*
 * Detects a proxy by checking whether the default proxy maps a sample HTTP address to anything but
 * itself.
 */
using System.Net;

namespace Calvelix.Utilities
{
    public class Proxy
    {
        public static bool IsProxySet()
        {
            return WebRequest.DefaultWebProxy.GetProxy(new System.Uri("http://example.com")).ToString() != "http://example.com/";
        }
    }
}
