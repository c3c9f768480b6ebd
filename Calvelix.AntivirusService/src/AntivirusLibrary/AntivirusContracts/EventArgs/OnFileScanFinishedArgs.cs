/*
 * Immutable data for a finished file scan: the file path and its time, both fixed at construction.
 */
using System;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.EventArgs
{
    public class OnFileScanFinishedArgs
    {
        public OnFileScanFinishedArgs(string filePath, DateTime time)
        {
            FilePath = filePath;
            Time = time;
        }

        public string FilePath { get; }

        public DateTime Time { get; }
    }
}
