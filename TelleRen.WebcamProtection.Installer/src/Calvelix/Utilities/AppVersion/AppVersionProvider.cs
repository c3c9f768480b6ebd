/*
 * Reads the entry assembly's version, or null when there is no entry assembly.
 */
using System;
using System.Reflection;

namespace Calvelix.Utilities.AppVersion
{
    public class AppVersionProvider : IAppVersionProvider
    {
        public Version? GetVersion()
        {
            return Assembly.GetEntryAssembly()?.GetName().Version;
        }
    }
}
