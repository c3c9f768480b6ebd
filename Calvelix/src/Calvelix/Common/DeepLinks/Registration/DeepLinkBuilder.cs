/*
 * Fluent helper that registers one deep link with Autofac. The constructor registers the action
 * type and a DeepLink carrying the key, and WithRequirement adds requirement types. The
 * requirement list is read inside the resolve callback each time a DeepLink is created, so
 * requirements added after construction still reach it.
 */
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Calvelix.Common.DeepLinks.Links;
using Calvelix.Common.DeepLinks.Requirements;

namespace Calvelix.Common.DeepLinks.Registration;

public class DeepLinkBuilder<TDeepLinkAction> where TDeepLinkAction : IDeepLinkAction
{
    private readonly ContainerBuilder _builder;
    private readonly HashSet<Type> _requirementTypes = new();

    public DeepLinkBuilder(ContainerBuilder builder, string key)
    {
        _builder = builder;
        RegisterAction(builder, key);
    }

    public DeepLinkBuilder<TDeepLinkAction> WithRequirement<TRequirement>() where TRequirement : IDeepLinkRequirement
    {
        // A HashSet ignores a repeated requirement type, so each type is resolved and checked once
        // per link.
        _requirementTypes.Add(typeof(TRequirement));
        // IfNotRegistered keeps a single registration when several links share the same
        // requirement or action type.
        _builder.RegisterType<TRequirement>().AsSelf().IfNotRegistered(typeof(TRequirement));
        return this;
    }

    private void RegisterAction(ContainerBuilder builder, string key)
    {
        builder.RegisterType<TDeepLinkAction>().AsSelf().IfNotRegistered(typeof(TDeepLinkAction));
        builder.RegisterType<DeepLink>().WithParameter(new TypedParameter(typeof(string), key)).WithParameter(
            new ResolvedParameter((parameter, _) => parameter.ParameterType == typeof(IEnumerable<IDeepLinkRequirement>),
                (_, context) =>
                {
                    var ctx = context;
                    return _requirementTypes.Select(type => (IDeepLinkRequirement)ctx.Resolve(type))
                        .ToList();
                })).WithParameter(new ResolvedParameter((parameter, _) => parameter.ParameterType == typeof(IDeepLinkAction),
            (_, context) => context.Resolve<TDeepLinkAction>())).AsImplementedInterfaces();
    }
}
