/*
 * Hooks the app domain's AssemblyResolve event so that two named dependencies, when the runtime
 * fails to find them, are loaded from the folder that holds this assembly. Any other failed load
 * is left to other handlers by returning null. Each call to Initialize adds another subscription;
 * the context menu's static constructor calls it once.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using NLog;

namespace TelleRen.WinShell.Helpers
{
    public static class AssemblyHelper
    {
        private static readonly ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
        private static readonly string[] _assembliesToResolve = { "Newtonsoft.Json", "System.Runtime.CompilerServices.Unsafe" };

        public static void Initialize()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Matching is a substring test on the full display name. For example,
            // "Newtonsoft.Json, Version=..., Culture=neutral" matches the first entry. The file
            // loaded is always the entry name plus ".dll", whatever version was requested.
            string assemblyName = _assembliesToResolve.FirstOrDefault(args.Name.Contains);
            if (assemblyName == null)
            {
                return null;
            }

            try
            {
                string path = Path.Combine(GetExecutingAssemblyDirectory(), assemblyName + ".dll");

                _logger.Info($"Trying to resolve '{args.Name}' from location: {path}");

                return Assembly.LoadFrom(path);
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Failed to load '{args.Name}'");
                // Load failures are logged and rethrown, so the runtime sees the error rather than
                // a null result.
                throw;
            }
        }

        private static string GetExecutingAssemblyDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
