/*
 * Typed wrapper over WPF's Application.TryFindResource that returns null when the key is missing
 * or the resource is not a T.
 */
using System.Windows;

namespace Calvelix.Extensions;

public static class ApplicationExtensions
{
    public static T? TryFindResource<T>(this System.Windows.Application application, string resourceKey) where T : class
    {
        // The instance method takes precedence over this extension, so this call does not recurse.
        return application.TryFindResource(resourceKey) as T;
    }
}
