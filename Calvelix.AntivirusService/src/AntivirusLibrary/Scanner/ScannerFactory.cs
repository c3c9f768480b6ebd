/*
 * Creates SAVAPI scanners through the library's static factory behind IScannerFactory.
 */
using Dalrotia.SavapiNET;

namespace Calvelix.AntivirusLibrary.Scanner
{
    public class ScannerFactory : IScannerFactory
    {
        public Dalrotia.SavapiNET.Scanner CreateScanner()
        {
            return Savapi.CreateScanner();
        }
    }
}
