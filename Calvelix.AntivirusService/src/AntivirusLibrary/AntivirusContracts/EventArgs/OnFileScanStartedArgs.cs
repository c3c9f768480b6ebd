/*
 * Immutable data for a started file scan: path, time, and whether the file sits inside an archive,
 * all set at construction.
 */
using System;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.EventArgs
{
    public class OnFileScanStartedArgs
    {
        public OnFileScanStartedArgs(string filePath, DateTime time, bool isInArchive)
        {
            FilePath = filePath;
            Time = time;
            IsInArchive = isInArchive;
        }

        public string FilePath { get; }

        public DateTime Time { get; }

        public bool IsInArchive { get; }
    }
}
