/*
 * Builds the application's IConfiguration from JSON settings files named after an assembly in
 * lowercase. Release builds read an embedded settings.release.json resource; other environments
 * read settings.release.json from the base directory and layer an optional debug or QA file over
 * it. A configure callback runs last, so sources it adds take precedence.
 */
using System;
using System.Globalization;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Calvelix.Utilities.Environments;

namespace Calvelix.Utilities.Configuration
{
    public static class AppConfigurationBuilder
    {
        public static IConfiguration BuildByConfigurationFiles(
            EnvironmentNameProvider envNameProvider,
            Action<ConfigurationBuilder> configure)
        {
            // A null assemblyName means the entry assembly's name drives the file names.
            return BuildByConfigurationFiles(envNameProvider, configure, null);
        }

        public static IConfiguration BuildByConfigurationFiles(EnvironmentNameProvider envNameProvider, string assemblyName = null)
        {
            return BuildByConfigurationFiles(envNameProvider, null, assemblyName);
        }

        private static IConfiguration BuildByConfigurationFiles(EnvironmentNameProvider envNameProvider, Action<ConfigurationBuilder> configure, string assemblyName)
        {
            var configurationBuilder = new ConfigurationBuilder();
            // The entry assembly is required even when assemblyName is given, so a null here
            // throws before any named assembly loads.
            var appAssembly = Assembly.GetEntryAssembly() ?? throw new NullReferenceException("GetEntryAssembly() returns null");
            if (assemblyName != null)
                appAssembly = Assembly.Load(assemblyName);

            var defaultNamespace = appAssembly.GetName().Name;
            // Relative file paths added in AppendNonReleaseJsonConfig resolve against the
            // application's base directory.
            configurationBuilder.SetBasePath(AppDomain.CurrentDomain.BaseDirectory);
            AppendJsonConfig(configurationBuilder, envNameProvider, defaultNamespace, assemblyName);
            // Runs after the JSON sources, so anything it adds overrides them.
            configure?.Invoke(configurationBuilder);

            return configurationBuilder.Build();
        }

        private static void AppendJsonConfig(ConfigurationBuilder configurationBuilder, EnvironmentNameProvider envNameProvider, string defaultNamespace, string assemblyName)
        {
            if (envNameProvider.IsRelease)
            {
                AppendReleaseJsonConfig(configurationBuilder, defaultNamespace, assemblyName);
            }
            else
            {
                var configName = GetConfigurationName(envNameProvider, defaultNamespace);
                AppendNonReleaseJsonConfig(configurationBuilder, defaultNamespace, configName);
            }
        }

        private static void AppendNonReleaseJsonConfig(ConfigurationBuilder configurationBuilder, string defaultNamespace, string configurationFileName)
        {
            // The release file is mandatory and the environment file optional; both reload on
            // change, and the later file's keys override the earlier.
            configurationBuilder
                .AddJsonFile($"{defaultNamespace?.ToLower(CultureInfo.InvariantCulture)}.settings.release.json", false, true)
                .AddJsonFile(configurationFileName, true, true);
        }

        private static void AppendReleaseJsonConfig(ConfigurationBuilder configurationBuilder, string defaultNamespace, string assemblyName)
        {
            // The resource name keeps the unlowered assembly name as prefix, e.g. MyApp gives
            // MyApp.myapp.settings.release.json; assemblyName is passed on to the lookup.
            var configFile = EmbeddedResourcesProvider.GetStreamForAssembly($"{defaultNamespace}.{defaultNamespace?.ToLower(CultureInfo.InvariantCulture)}.settings.release.json", assemblyName);
            configurationBuilder.AddJsonStream(configFile);
        }

        private static string GetConfigurationName(EnvironmentNameProvider envNameProvider, string defaultNamespace)
        {
            // For example, MyApp in Debug gives myapp.settings.debug.json; any environment other
            // than Debug or QA throws.
            return envNameProvider.CurrentEnvironment switch
            {
                EnvironmentName.Debug => $"{defaultNamespace?.ToLower(CultureInfo.InvariantCulture)}.settings.debug.json",
                EnvironmentName.QA => $"{defaultNamespace?.ToLower(CultureInfo.InvariantCulture)}.settings.qa.json",
                _ => throw new ArgumentOutOfRangeException(nameof(envNameProvider))
            };
        }
    }
}
