/*
 * Answers Windows version questions: a Windows 8 check, a Windows 10-or-later check, version
 * strings, and a Version object.
 */
using System;

namespace Calvelix.Utilities.OperatingSystem
{
    public interface IWindowsVersionProvider
    {
        bool IsWindows8();

        bool IsWindows10OrLater();

        string GetCurrentWindowsVersion();
        string GetCurrentWindowsVersionName();
        Version GetVersion();
    }
}
