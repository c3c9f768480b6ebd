/*
 * Message record shaped like OpenScreenTypeIn, with a required RouterType and view-model Type. Its
 * Create<T> helper fills both fields and restricts the type argument to AppScreen subclasses.
 */
using Calvelix.Application;
using Calvelix.Routing.Models;
using System;

namespace Calvelix.Common.Routing.Messages;

public record StartFromScreenTypeIn
{
    public required RouterType RouterType { get; init; }
    
    public required Type ViewModelType { get; init; }

    public static StartFromScreenTypeIn Create<TScreenType>(RouterType type)
        where TScreenType : AppScreen
        => new StartFromScreenTypeIn
        {
            RouterType = type,
            ViewModelType = typeof(TScreenType)
        };
}
