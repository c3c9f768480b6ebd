/*
 * Listener that receives the trusted network entries as a list of strings.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenTrustedNetworksChanged
    {
        void OnTrustedNetworksChanged(List<string> trustedNetworks);
    }
}
