/*
 * Keeps the subscriber reachable for as long as this object lives, so Target is never null.
 */
namespace Calvelix.Messaging.References;

internal class StrongReference : IReference
{
    public StrongReference(object reference)
    {
        Target = reference;
        TargetType = reference.GetType();
    }

    public object Target { get; }
    public Type TargetType { get; }
}
