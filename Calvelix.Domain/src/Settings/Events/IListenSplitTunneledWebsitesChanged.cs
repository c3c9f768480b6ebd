/*
 * Listener that receives the split-tunneled website domains as a list of strings.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenSplitTunneledWebsitesChanged
    {
        void OnSplitTunneledWebsitesChanged(List<string> domains);
    }
}
