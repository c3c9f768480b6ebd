using System;
using System.Collections.Generic;

namespace Dalrotia.SavapiNET
{
    /// <summary>
    /// Represents options of multiple scanner instances.
    /// </summary>
    public class ScannerPoolOptions : SavapiOptions
    {
        List<SavapiOptions> _scannerOptions;

        public ScannerPoolOptions(List<SavapiOptions> scannerOptions)
        {
            _scannerOptions = scannerOptions;
        }

        internal override string OptGetStr(int optId, uint subOptId)
        {
            // An empty list has no instance to read from, so the call fails.
            if (_scannerOptions == null || _scannerOptions.Count == 0)
                throw new ArgumentException();

            // get value from any scanner option instance
            return _scannerOptions[0].OptGetStr(optId, subOptId);
        }

        internal override void OptSetStr(int optId, string val)
        {
            if (_scannerOptions == null || _scannerOptions.Count == 0)
                throw new ArgumentException();

            // set same value to all scanner instance
            _scannerOptions.ForEach(o => o.OptSetStr(optId, val));
        }
    }
}
