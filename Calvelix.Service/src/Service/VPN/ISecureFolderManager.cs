/*
 * Creates a secure folder at the given path and returns nothing.
 */
namespace Calvelix.Service.VPN;

public interface ISecureFolderManager
{
    void CreateSecureFolder(string path);
}
