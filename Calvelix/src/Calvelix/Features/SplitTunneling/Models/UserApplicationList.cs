/*
 * Bindable list of user applications identified by their executable path. Paths are compared
 * ordinally and case-insensitively. AddOrUpdate uses that match to update an existing entry, or to
 * build and append a new one.
 */
using System;
using System.Linq;
using Caliburn.Micro;

namespace Calvelix.Features.SplitTunneling.Models;

public class UserApplicationList : BindableCollection<UserApplicationModel>
{
    public bool ContainsApp(string appPath)
    {
        return Items.Any(a => PathMatches(a.ApplicationPath, appPath));
    }

    public UserApplicationModel? FindAppOrDefault(string appPath)
    {
        return Items.FirstOrDefault(a => PathMatches(a.ApplicationPath, appPath));
    }

    public void AddOrUpdate(string appPath, Action<UserApplicationModel> update, Func<string, UserApplicationModel> add)
    {
        // When several entries match, only the first one is updated.
        var app = FindAppOrDefault(appPath);
        if (app is not null)
        {
            update(app);
            return;
        }

        // The factory gets the path that was looked up, and its result is appended to the list.
        app = add(appPath);
        Add(app);
    }

    /// <summary>
    /// Two null paths count as equal, and "C:\App.exe" matches "c:\app.exe".
    /// </summary>
    private static bool PathMatches(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
}
