using TelleRen.ContextMenu.Commands.Services;
using System;
using System.Globalization;
using System.Threading;

namespace TelleRen.ContextMenu.Commands.Repositories;

/// <summary>
/// For this usecase it lets us cache the settings after the first read and doesn't have to call registry again.
/// </summary>
public class CacheRepositoryDecorator : ISettingsRepository
{
    /// <summary>
    /// Each setting is read from the inner repository at most once, on first use.
    /// </summary>
    private readonly Lazy<bool> _isDarkModeCache;
    private readonly Lazy<CultureInfo> _cultureCache;

    public CacheRepositoryDecorator(ISettingsRepository innerRepository)
    {
        _isDarkModeCache = CreateLazy(innerRepository.GetIsDarkMode);
        _cultureCache = CreateLazy(innerRepository.GetCulture);
    }

    public bool GetIsDarkMode()
    {
        return _isDarkModeCache.Value;
    }

    public CultureInfo GetCulture()
    {
        return _cultureCache.Value;
    }

    private static Lazy<T> CreateLazy<T>(Func<T> valueFactory)
    {
        // ExecutionAndPublication runs each factory only once even if threads race; an exception
        // thrown by the factory is cached and rethrown on later reads.
        return new Lazy<T>(valueFactory, LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
