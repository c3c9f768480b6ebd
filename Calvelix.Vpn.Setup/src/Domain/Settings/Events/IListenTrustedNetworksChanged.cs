/*
 * Synchronous callback contract that delivers a List of strings to implementers.
 */
using System.Collections.Generic;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenTrustedNetworksChanged
    {
        void OnTrustedNetworksChanged(List<string> trustedNetworks);
    }
}
