/*
 * Message record carrying a view-model Type; Create<T> fills it from a type argument restricted to
 * AppScreen, while an object initializer accepts any Type.
 */
using Calvelix.Application;
using System;

namespace Calvelix.Common.Routing.Messages;

public record OpenScreenType
{
    public required Type ViewModelType { get; init; }
    
    public static OpenScreenType Create<TScreenType>()
        where TScreenType : AppScreen 
        => new OpenScreenType
        {
            ViewModelType = typeof(TScreenType)
        };
}
