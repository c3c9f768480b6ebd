using Autofac;
using Microsoft.Extensions.Configuration;
using System;

namespace Calvelix.Utilities;

public static class RegistrationExtensions
{
    /// <summary>
    /// The modifier runs before registration, so the container holds the modified instance.
    /// </summary>
    public static T RegisterOptions<T>(this ContainerBuilder builder, IConfiguration configuration, string configurationSection, Func<T, T> modifyOptions) where T : class
    {
        var options = configuration.CreateOptions<T>(configurationSection);
        options = modifyOptions(options);

        // Registered as a single shared instance, resolvable only as T itself.
        builder.RegisterInstance(options).AsSelf().SingleInstance();

        return options;
    }

    public static T RegisterOptions<T>(this ContainerBuilder builder, IConfiguration configuration, string configurationSection) where T : class
    {
        var options = configuration.CreateOptions<T>(configurationSection);

        builder.RegisterInstance(options).AsSelf().SingleInstance();

        return options;
    }

    public static T CreateOptions<T>(this IConfiguration configuration, string configurationSection) where T : class
    {
        // Get returns null when the section is missing or empty, and that null is what gets
        // registered.
        return configuration.GetSection(configurationSection).Get<T>();
    }

    public static T CreateOptions<T>(this IConfiguration configuration, string configurationSection, Func<T, T> modifyOptions) where T : class
    {
        var options = configuration.GetSection(configurationSection).Get<T>();

        options = modifyOptions(options);

        return options;
    }
}
