/*
 * Holds one upload and one download amount as longs, fixed at construction; no sign or range check
 * is made.
 */
namespace Calvelix.Domain.TransferredData
{
    public class TransferredDataEntry
    {
        private readonly long _upload;
        private readonly long _download;

        public TransferredDataEntry(long upload, long download)
        {
            _upload = upload;
            _download = download;
        }

        public long Upload => _upload;
        public long Download => _download;
    }
}
