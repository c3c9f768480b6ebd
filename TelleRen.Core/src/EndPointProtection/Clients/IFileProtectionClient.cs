using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// Protect and unprotect take one path per call; the protected list is read back whole.
/// </summary>
public interface IFileProtectionClient
{
    Task<List<string>> GetProtectedPaths();
    Task UnprotectPath(string path);
    Task ProtectPath(string path);
}
