/*
 * Event data for a failed on-access initialization, holding one flag fixed at construction:
 * whether drivers were missing.
 */
using System;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.EventArgs
{
    public class OnAccessInitializationFailedArgs : System.EventArgs
    {
        public OnAccessInitializationFailedArgs(bool missingDrivers)
        {
            MissingDrivers = missingDrivers;
        }

        public bool MissingDrivers { get; }
    }
}
