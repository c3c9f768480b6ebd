using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Utilities.Windows.Analytics;

/// <summary>
/// Starts each registered analytics backend, in registration order.
/// </summary>
public class CompositeAnalyticsInitializer : IAnalyticsInitializer
{
    private readonly IAnalyticsInitializer[] _initializers;

    public CompositeAnalyticsInitializer(IEnumerable<IAnalyticsInitializer> initializers)
    {
        // Copied once, so the backends and their order are fixed at construction.
        _initializers = initializers.ToArray();
    }

    public void Initialize()
    {
        foreach (var initializer in _initializers)
        {
            // Exceptions are not caught, so an initializer that throws keeps the later ones from
            // starting.
            initializer.Initialize();
        }
    }
}
