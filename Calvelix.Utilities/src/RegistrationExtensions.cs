/*
 * Binds a configuration section to an options object and registers that object with an Autofac
 * builder as a single instance, resolvable by its own type. The registering overloads get the
 * object from CreateOptions, pass it through a caller's transform where one is given, and return
 * it, so setup code can use it at once. The overload without a section name finds that name by
 * reflection and then calls the two-argument overload.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using System;
using System.Reflection;

namespace Calvelix.Utilities;

public static class RegistrationExtensions
{
    public static T RegisterOptions<T>(this ContainerBuilder builder, IConfiguration configuration, string configurationSection, Func<T, T> modifyOptions) where T : class
    {
        var options = configuration.CreateOptions<T>(configurationSection);
        // The transform's return value is registered, not the bound object, so the transform may
        // replace the object.
        options = modifyOptions(options);

        builder.RegisterInstance(options).AsSelf().SingleInstance();

        return options;
    }

    public static T RegisterOptions<T>(this ContainerBuilder builder, IConfiguration configuration, string configurationSection) where T : class
    {
        var options = configuration.CreateOptions<T>(configurationSection);

        builder.RegisterInstance(options).AsSelf().SingleInstance();

        return options;
    }

    /// <summary>
    /// Reads the section that the options type names in its public ConfigurationSection constant,
    /// else the section named after the type.
    /// </summary>
    public static T RegisterOptions<T>(this ContainerBuilder builder, IConfiguration configuration) where T : class
    {
        // A const counts as a public static field. A missing field, or a field that is not a
        // string, gives null, so a type named CacheOptions without the field reads the section
        // "CacheOptions".
        var section = typeof(T).GetField("ConfigurationSection", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as string;

        return builder.RegisterOptions<T>(configuration, section ?? typeof(T).Name);
    }

    public static T CreateOptions<T>(this IConfiguration configuration, string configurationSection) where T : class
    {
        // Get<T> returns null when the section has no values.
        return configuration.GetSection(configurationSection).Get<T>();
    }

    public static T CreateOptions<T>(this IConfiguration configuration, string configurationSection, Func<T, T> modifyOptions) where T : class
    {
        var options = configuration.GetSection(configurationSection).Get<T>();

        options = modifyOptions(options);

        return options;
    }
}
