/*
 * Byte counts for binary units: 1,024 per kilobyte and 1,048,576 (1,024 squared) per megabyte.
 */
namespace Calvelix.Application.Constants;

public static class Bytes
{
    public const int InKilobyte = 1_024;
    public const int InMegabyte = 1_048_576;
}
