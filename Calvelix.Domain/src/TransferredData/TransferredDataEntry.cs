/*
 * An immutable pair of upload and download amounts, with a shared Zero instance for when nothing
 * has been transferred.
 */
namespace Calvelix.Domain.TransferredData
{
    public class TransferredDataEntry
    {
        public TransferredDataEntry(long upload, long download)
        {
            Upload = upload;
            Download = download;
        }

        public long Upload { get; }
        public long Download { get; }

        public static TransferredDataEntry Zero { get; } = new TransferredDataEntry(0, 0);
    }
}
