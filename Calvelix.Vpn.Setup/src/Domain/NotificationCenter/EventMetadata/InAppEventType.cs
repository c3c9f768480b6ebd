/*
 * Lists in-app event kinds, with Unknown as the default value 0.
 */
namespace Calvelix.Domain.NotificationCenter.EventMetadata
{
    public enum InAppEventType
    {
        Unknown,
        Delivery,
        Open,
        Close,
        UrlClick
    }
}
