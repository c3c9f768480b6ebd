/*
 * Registers in an Autofac container one shared MemoryCache, the options services it needs, and
 * KeySafeMemoryCache<> as the open generic implementation of IMemoryCache<>.
 */
using Autofac;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Calvelix.Utilities.Cache;

namespace Calvelix.Utilities;
#nullable disable

public static class ContainerBuilderExtensions
{
    /// <summary>
    /// Add shared MemoryCache to the dependency injection container
    /// </summary>
    public static void RegisterMemoryCache(this ContainerBuilder builder)
    {
        // MemoryCache's constructor takes IOptions<MemoryCacheOptions>; these generic
        // registrations let Autofac build it.
        builder.RegisterGeneric(typeof(OptionsFactory<>)).As(typeof(IOptionsFactory<>));
        builder.RegisterGeneric(typeof(OptionsManager<>)).As(typeof(IOptions<>));

        builder.RegisterType<MemoryCache>()
            .As<IMemoryCache>()
            .SingleInstance();

        builder.RegisterGeneric(typeof(KeySafeMemoryCache<>))
            .As(typeof(IMemoryCache<>));
    }
}
