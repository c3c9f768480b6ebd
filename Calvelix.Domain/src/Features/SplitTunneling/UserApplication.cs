/*
 * Describes an application picked for split tunneling by its name, path and selection flag. Its
 * identity is the path alone, compared without regard to letter case.
 */
using System.Diagnostics;
using System.Globalization;
using Calvelix.Utilities;

namespace Calvelix.Domain.Features.SplitTunneling;

[DebuggerDisplay("{ApplicationName}, IsSelected {IsSelected}")]
public class UserApplication
{
    public UserApplication(string applicationName, string applicationPath, bool isSelected)
    {
        Guard.NotEmpty(applicationName, nameof(applicationName));
        Guard.NotEmpty(applicationPath, nameof(applicationPath));

        ApplicationName = applicationName;
        ApplicationPath = applicationPath;
        IsSelected = isSelected;
    }

    public string ApplicationName { get; }

    public string ApplicationPath { get; }
    public bool IsSelected { get; }

    /// <summary>
    /// Ordinal comparison that ignores case, so C:\App.exe and c:\app.exe match; a null argument
    /// gives false.
    /// </summary>
    public bool HasSamePath(string otherApplicationPath)
    {
        return string.Equals(otherApplicationPath, ApplicationPath, StringComparison.OrdinalIgnoreCase);
    }

    public override bool Equals(object? obj)
    {
        return obj is UserApplication application && HasSamePath(application.ApplicationPath);
    }

    /// <summary>
    /// Upper-casing with the invariant culture makes paths that differ only in letter case hash
    /// alike, which matches Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return ApplicationPath.ToUpper(CultureInfo.InvariantCulture).GetHashCode();
    }
}
