/*
 * Builds the app's configuration from a JSON settings file chosen by environment. Debug and QA
 * read a file from the app's base directory. Release reads the same file name, prefixed with the
 * assembly name, from the entry assembly's embedded resources.
 */
using System;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Calvelix.Utilities.Environments;
using static System.AppDomain;
using static System.Reflection.Assembly;
using static Calvelix.Utilities.Constants.AppConfigurationConstants;

namespace Calvelix.Utilities.Configuration
{
    public static class AppConfigurationBuilder
    {
        public static IConfiguration BuildByConfigurationFiles(EnvironmentNameProvider envNameProvider)
        {
            var builder = new ConfigurationBuilder();
            // Without an entry assembly no file name can be formed, so this throws.
            var appName = GetEntryAssembly()?.GetName().Name ?? throw new NullReferenceException(AssemblyNotFoundException);
            var appNameLowerCase = appName.ToLower();
            
            builder.SetBasePath(CurrentDomain.BaseDirectory);

            switch (envNameProvider.CurrentEnvironment)
            {
                case EnvironmentName.Debug:
                    // For an assembly named Foo the file is foo plus the suffix and .json.
                    // Optional is false, so a missing file throws instead of giving empty
                    // settings.
                    return builder.AddJsonFile($"{appNameLowerCase}{AppSettingsSuffix}.json", false).Build();
                case EnvironmentName.QA:
                    return builder.AddJsonFile($"{appNameLowerCase}{AppSettingsSuffix}.qa.json", false).Build();
                case EnvironmentName.Release:
                    var resourceStream = EmbeddedResourcesProvider.GetStreamForEntryAssembly($"{appName}.{appNameLowerCase}{AppSettingsSuffix}.json");
                    builder.AddJsonStream(resourceStream);
                    break;
                default:
                    // Any other environment value throws.
                    throw new ArgumentOutOfRangeException(EnvironmentProvidedNotSupported);
            }
            
            return builder.Build();
        }
    }
}
