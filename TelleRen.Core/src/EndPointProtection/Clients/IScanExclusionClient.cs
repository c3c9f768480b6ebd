using System.Threading.Tasks;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface IScanExclusionClient
{
    /// <summary>
    /// Exclusions are read as an array and changed one path at a time.
    /// </summary>
    Task<string[]> GetExcludedPaths();
    Task AddExcludedPath(string path);
    Task RemoveExcludedPath(string path);
}
