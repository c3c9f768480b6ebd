/*
 * Applies and checks Windows file access rules given as SDDL strings. EnforcedSddl converts the
 * string to a native security descriptor and writes it to the path; IsPathSddlValid reads the
 * descriptor back as SDDL for comparison.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;

namespace Calvelix.Utilities.Security;

public static class SafeFileOperator
{
    //https://msdn.microsoft.com/en-us/library/aa379577.aspx
    [DllImport("Advapi32.dll", SetLastError = true)]
    private static extern bool SetFileSecurity(string path, int typeOfSd, IntPtr sd);

    //https://msdn.microsoft.com/en-us/library/aa376402.aspx
    [DllImport("Advapi32.dll", SetLastError = true)]
    private static extern bool ConvertStringSecurityDescriptorToSecurityDescriptor(string stringSecurityDescriptor, uint stringSdRevision, out IntPtr securityDescriptor, out UIntPtr securityDescriptorSize);

    /// <summary>
    /// Only the DACL part of the descriptor is applied, so owner, group and audit parts in the
    /// string have no effect; a failure in either native call throws Win32Exception with the last
    /// error code.
    /// </summary>
    public static void EnforcedSddl(string path, string sddl)
    {
        if (!ConvertStringSecurityDescriptorToSecurityDescriptor(
            sddl,
            1, // SDDL_REVISION_1
            out var securityDescriptorPtr,
            out var securityDescriptorSize))
        {
            throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        if (!SetFileSecurity(path, 4, securityDescriptorPtr)) // passing in 4 directly instead of DACL_SECURITY_INFORMATION.
        {
            throw new Win32Exception(Marshal.GetLastWin32Error());
        }
    }

    /// <summary>
    /// Compares all sections, owner and group included, using exact ordinal equality, so
    /// expectedSddl must match the full form Windows returns and not only the DACL that
    /// EnforcedSddl set.
    /// </summary>
    public static bool IsPathSddlValid(string path, string expectedSddl)
    {
        var fileInfo = new FileInfo(path);
        var sddl = fileInfo.GetAccessControl().GetSecurityDescriptorSddlForm(AccessControlSections.All);
        return sddl.Equals(expectedSddl);
    }
}
