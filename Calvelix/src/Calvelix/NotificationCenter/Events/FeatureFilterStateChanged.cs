/*
 * Empty event telling listeners that some filter-relevant feature setting changed.
 */
namespace Calvelix.NotificationCenter.Events;

public class FeatureFilterStateChanged
{
}
