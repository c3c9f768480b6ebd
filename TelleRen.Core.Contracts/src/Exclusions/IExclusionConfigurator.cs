/*
 * Asynchronous management of three exclusion lists: file paths, URLs and addresses. Each list can
 * be read, added to and removed from. Only paths also have batch forms that take arrays.
 */
namespace TelleRen.Core.Contracts.Exclusions;

public interface IExclusionConfigurator
{
    Task AddExcludedPaths(string[] addedPaths);
    Task AddExcludedPath(string path);
    Task RemoveExcludedPaths(string[] removedPaths);
    Task RemoveExcludedPath(string removedPath);
    Task<string[]> GetExcludedPaths();
    Task<string[]> GetExcludedUrls();
    Task<string[]> GetExcludedAddresses();
    Task AddExcludedUrl(string url);
    Task AddExcludedAddress(string address);
    Task RemoveExcludedUrl(string url);
    Task RemoveExcludedAddress(string address);
}
