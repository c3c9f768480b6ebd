/*
 * Lists in-app notification event kinds, with Unknown as value 0 and the default.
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
