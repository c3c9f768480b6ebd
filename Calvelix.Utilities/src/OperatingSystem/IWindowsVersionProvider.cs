/*
 * Declares Windows version checks for 10, 11 and 11 22H2, plus version strings and a Version.
 */
using System;

namespace Calvelix.Utilities.OperatingSystem;

public interface IWindowsVersionProvider
{
    bool IsWindows10OrLater();

    bool IsWindows11OrLater();

    bool IsWindows11Update22H2OrLater();

    string GetCurrentWindowsVersion();

    string GetCurrentWindowsVersionName();

    Version GetVersion();
}
