using System.Collections.Generic;

namespace Calvelix.Utilities.Windows.Analytics;

/// <summary>
/// The properties sent with an analytics event or error, by name.
/// </summary>
public class PropertyDictionary : Dictionary<string, string>
{
}
