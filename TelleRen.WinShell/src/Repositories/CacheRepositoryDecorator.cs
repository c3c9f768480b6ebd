/*
 * Wraps another settings repository and caches each value after its first read, for the life of
 * this decorator.
 */
using System;
using System.Globalization;
using System.Threading;

namespace TelleRen.WinShell.Repositories
{
    public class CacheRepositoryDecorator : ISettingsRepository
    {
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

        private Lazy<T> CreateLazy<T>(Func<T> valueFactory)
        {
            // ExecutionAndPublication lets only one thread run the inner read. If that read
            // throws, Lazy caches the exception and every later call rethrows it, so a failed read
            // is never retried.
            return new Lazy<T>(valueFactory, LazyThreadSafetyMode.ExecutionAndPublication);
        }
    }
}
