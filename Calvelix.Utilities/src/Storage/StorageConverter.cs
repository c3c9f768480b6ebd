/*
 * Converts byte counts to binary gigabytes and megabytes as decimals; for example, 1610612736
 * bytes gives 1.5 gigabytes.
 */
namespace Calvelix.Utilities.Storage;

public static class StorageConverter
{
    public static decimal BytesToGigabytes(long bytes) => bytes / 1073741824m;

    public static decimal BytesToMegabytes(long bytes) => bytes / 1048576m;
}
