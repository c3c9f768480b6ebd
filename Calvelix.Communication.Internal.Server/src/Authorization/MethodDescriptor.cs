namespace Calvelix.Communication.Internal.Server.Authorization;

/// <summary>
/// The hub method a client calls, with the attributes its authorization is decided by.
/// </summary>
public class MethodDescriptor
{
    public MethodDescriptor(string name, IReadOnlyList<Attribute> attributes)
    {
        Name = name;
        Attributes = attributes;
    }

    public string Name { get; }

    public IReadOnlyList<Attribute> Attributes { get; }
}
