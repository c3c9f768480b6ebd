using Calvelix.Utilities.Network.NativeTypes;

namespace Calvelix.Utilities.Network;

/// <summary>
/// The parts of a native adapter record (IP_ADAPTER_ADDRESSES) that callers read.
/// </summary>
public class AdapterMetadata
{
    public string AdapterName { get; init; }

    public string FriendlyName { get; init; }

    public string Description { get; init; }

    public OperationalStatus Status { get; init; }
}
