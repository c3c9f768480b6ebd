/*
 * Message record naming a target router and a view-model Type. Create<T> fills both from one call
 * and limits the type to AppScreen subclasses at compile time, while an object initializer can
 * still set any Type.
 */
using Calvelix.Application;
using Calvelix.Routing.Models;
using System;

namespace Calvelix.Common.Routing.Messages;

public record OpenScreenTypeIn
{
    public required RouterType RouterType { get; init; }
    
    public required Type ViewModelType { get; init; }
    
    public static OpenScreenTypeIn Create<TScreenType>(RouterType routerType)
        where TScreenType : AppScreen
        => new OpenScreenTypeIn
        {
            RouterType = routerType,
            ViewModelType = typeof(TScreenType),
        };
}
