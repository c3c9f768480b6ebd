/*
 * Enumerates four features; default numbering makes Antivirus zero, the enum's default value.
 */
namespace Calvelix.Features.Messages;

public enum OneFeature
{
    Antivirus,
    Search,
    Alert,
    AlternativeId
}
