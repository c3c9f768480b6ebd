namespace Dalrotia.SavapiNET
{
    /// <summary>
    /// All three timeout values that can be set.
    /// </summary>
    public class ScanTimeouts
    {
        private readonly int _connTimeout;
        private readonly int _apcScanTimeout;
        private readonly int _scanTimeout;

        /// <summary>
        /// Time to connect to the Protection Cloud.
        /// </summary>
        public int APCConnectionTimeout
        {
            get { return _connTimeout; }
        }

        /// <summary>
        /// Time to scan for a file in the Protection Cloud.
        /// </summary>
        public int APCScanTimeout
        {
            get { return _apcScanTimeout; }
        }

        /// <summary>
        /// Time to scan a single object (like a file or buffer).
        /// </summary>
        public int ScanTimeout
        {
            get { return _scanTimeout; }
        }

        /// <summary>
        /// Values are stored as given without range checks; the order matches ToString and the
        /// string[] constructor.
        /// </summary>
        public ScanTimeouts(int connTimeout, int apcScanTimeout, int scanTimeout)
        {
            _connTimeout = connTimeout;
            _apcScanTimeout = apcScanTimeout;
            _scanTimeout = scanTimeout;
        }

        // special constructor which accepts the split value of the timeouts option
        public ScanTimeouts(string[] timeouts) : this(int.Parse(timeouts[0]), // ConnTimeout,
                                                      int.Parse(timeouts[1]), // APCScanTimeout,
                                                      int.Parse(timeouts[2]) // ScanTimeout
                                                     ) {}

        public override string ToString()
        {
            // Produces the space-separated form "conn apcScan scan" for option 1002, for example
            // "5000 10000 30000", which the string[] constructor parses back.
            return string.Format("{0} {1} {2}", APCConnectionTimeout, APCScanTimeout, ScanTimeout);
        }
    }
}
