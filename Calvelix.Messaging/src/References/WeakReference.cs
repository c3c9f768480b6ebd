/*
 * Holds the subscriber without keeping it alive. After garbage collection Target returns null,
 * while TargetType, recorded up front, still names the type.
 */
namespace Calvelix.Messaging.References;

internal class WeakReference : IReference
{
    private readonly System.WeakReference _reference;

    public WeakReference(object reference)
    {
        TargetType = reference.GetType();
        _reference = new System.WeakReference(reference);
    }

    public object Target => _reference.Target;

    public Type TargetType { get; }
}
