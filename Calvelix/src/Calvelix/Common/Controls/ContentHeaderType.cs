/*
 * Visual kinds of content header: success, informational or warning.
 */
namespace Calvelix.Common.Controls;

public enum ContentHeaderType
{
    Success,
    Info,
    Warning
}
