/*
 * Base for Autofac modules that holds the supplied configuration and its own environment-name
 * provider, and gives subclasses an application directory path chosen by whether that provider
 * reports a debug run.
 */
using System;
using System.IO;
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Utilities;
using Calvelix.Utilities.Environments;

namespace Calvelix.Application.Modules
{
    public abstract class ModuleBase : Module
    {
        protected ModuleBase(IConfiguration configuration)
        {
            Configuration = configuration;
            EnvironmentNameProvider = new EnvironmentNameProvider();
        }

        protected IConfiguration Configuration { get; }

        protected EnvironmentNameProvider EnvironmentNameProvider { get; }

        protected string GetAppDirectoryPath()
        {
            if (EnvironmentNameProvider.IsDebug)
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }

            // Outside debug, the path is the application name joined under the special folder that
            // EnvironmentWrapper selects.
            return Path.Combine(
                Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder),
                ShEnvironment.ApplicationName);
        }
    }
}
