/*
 * Immutable holder of a GUID, name and description, all set once in the constructor and exposed
 * read-only.
 */
using System;

namespace Calvelix.Service.Firewall;

public class FeatureIdentity
{
    public FeatureIdentity(Guid guid, string name, string description)
    {
        Guid = guid;
        Name = name;
        Description = description;
    }

    public Guid Guid { get; }

    public string Name { get; }

    public string Description { get; }
}
