/*
 * Common view of a held subscriber: the instance, or null once it is gone, plus its runtime type.
 */
namespace Calvelix.Messaging.References;

internal interface IReference
{
    object Target { get; }
    Type TargetType { get; }
}
