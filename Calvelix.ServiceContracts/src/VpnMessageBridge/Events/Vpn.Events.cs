/*
 * Declares two plain carrier types: one holds a pause state, and the other holds a message's
 * assembly-qualified type name beside its name.
 */
using Calvelix.ServiceContracts.PauseVpn;


namespace Calvelix.ServiceContracts.VpnMessageBridge.Events
{
    public class PauseVpnState
    {
        public PauseStates State { get; set; }
    }

    public class VpnMessageMetadata
    {
        public string AssemblyQualifiedName { get; set; }
        public string MessageName { get; set; }
    }
}
