/*
 * Ensures a directory exists with a fixed security descriptor. An existing folder is checked
 * against one descriptor and the enforced one is applied if the check fails; a new folder is
 * created with the enforced descriptor.
 */
using System.Security.AccessControl;
using Calvelix.Utilities.Security;

namespace Calvelix.Service.VPN;

public class SecureFolderManager : ISecureFolderManager
{
    public void CreateSecureFolder(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            throw new ArgumentException("Path cannot be null or empty", nameof(path));
        }

        const string sddl = "O:BAG:BAD:P(A;;FA;;;SY)(A;;FA;;;BA)";
        const string enforcedSddl = "O:BAG:BAD:PAI(A;OICI;FA;;;BA)(A;OICI;FA;;;SY)";
        if (Directory.Exists(path))
        {
            if (!SafeFileOperator.IsPathSddlValid(path, sddl))
            {
                SafeFileOperator.EnforcedSddl(path, enforcedSddl);
            }

            // An existing folder is never recreated, only its descriptor may change.
            return;
        }

        // The descriptor is set before creation, so the folder never exists with default
        // permissions.
        var directorySecurity = new DirectorySecurity();
        directorySecurity.SetSecurityDescriptorSddlForm(enforcedSddl);
        directorySecurity.CreateDirectory(path);
    }
}
