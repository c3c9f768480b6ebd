/*
 * Creates scanner objects from the native scanning library used for scans.
 */
using Dalrotia.SavapiNET;

namespace Calvelix.AntivirusLibrary.Scanner
{
    public interface IScannerFactory
    {
        Dalrotia.SavapiNET.Scanner CreateScanner();
    }
}
