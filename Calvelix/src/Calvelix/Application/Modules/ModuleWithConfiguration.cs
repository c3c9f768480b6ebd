/*
 * Autofac module base that exposes the configuration given at construction to subclasses through a
 * protected read-only property.
 */
using Autofac;
using Microsoft.Extensions.Configuration;

namespace Calvelix.Application.Modules;
public class ModuleWithConfiguration : Module
{
    public ModuleWithConfiguration(IConfiguration configuration)
    {
        Configuration = configuration;
    }

    protected IConfiguration Configuration { get; }
}
