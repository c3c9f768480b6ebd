/*
 * Raw driver calls, each returning an int status that the caller treats as success only when it is
 * zero. AcquireDriver fills the handle through ref, and every other call takes that handle.
 * SharkDivert runs each enable or disable between BeginTransaction and CommitTransaction, and
 * calls AbortTransaction when the step fails.
 */
using Microsoft.Win32.SafeHandles;
using Calvelix.SplitTunnel.Models;

namespace Calvelix.SplitTunnel;

public interface ISplitTunnelDriverMethods
{
    int AcquireDriver(ref SafeFileHandle handle);
    
    int ReleaseDriver(ref SafeFileHandle handle);
    
    int EnableSplit(
        SafeFileHandle handle, 
        AdapterIpAddress mainIp, 
        AdapterIpAddress vpnIp, 
        bool splitForApps, 
        IEnumerable<ApplicationInfo> splitApps, 
        IEnumerable<ApplicationInfo> whitelistedApps);
    
    int DisableSplit(SafeFileHandle handle);
    
    int EnableVpnAdapterRebind(SafeFileHandle handle, AdapterIpAddress vpnAdapterIp, IEnumerable<ApplicationInfo> whitelistedApps, IEnumerable<SharkDivertIpAddress> whitelistedIps);
    
    int DisableVpnAdapterRebind(SafeFileHandle handle);
    
    int BeginTransaction(SafeFileHandle handle);
    
    int CommitTransaction(SafeFileHandle handle);
    
    int AbortTransaction(SafeFileHandle handle);
}
