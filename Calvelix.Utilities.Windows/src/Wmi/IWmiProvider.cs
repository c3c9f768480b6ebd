/*
 * Contract for running a WMI query; each result row comes back as a property-name-to-value map
 * inside a Result.
 */
using FluentResults;
using System.Collections.Generic;

namespace Calvelix.Utilities.Windows.Wmi
{
    public interface IWmiProvider
    {
        Result<IEnumerable<IReadOnlyDictionary<string, object>>> QueryWmi(string query);
    }
}
