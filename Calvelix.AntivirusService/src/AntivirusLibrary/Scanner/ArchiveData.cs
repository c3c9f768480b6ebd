/*
 * Holds one scanned path with a fresh random correlation id and a threat count that only grows
 * through IncrementThreatsFound.
 */
using System;

namespace Calvelix.AntivirusLibrary.Scanner
{
    public class ArchiveData
    {
        private readonly string _path;
        private readonly Guid _correlationId;
        private int _threatsFound;

        public ArchiveData(string path)
        {
            _path = path;
            _correlationId = Guid.NewGuid();
        }

        public string Path => _path;

        public Guid CorrelationId => _correlationId;

        public int ThreatsFound
        {
            get => _threatsFound;
            private set => _threatsFound = value;
        }

        /// <summary>
        /// True from the second counted threat on, so a single threat gives false.
        /// </summary>
        public bool ContainsMultipleThreats => ThreatsFound > 1;

        public void IncrementThreatsFound() => ThreatsFound++;
    }
}
