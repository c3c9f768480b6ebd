/*
 * Binary byte-count constants: a megabyte is 1,048,576 bytes and a gigabyte is 1,073,741,824.
 */
namespace Calvelix.Utilities.Storage;
public static class StorageSizes
{
    public const long BytesPerMegabyte = 1024 * 1024;
    public const long BytesPerGigabyte = BytesPerMegabyte * 1024;
}
