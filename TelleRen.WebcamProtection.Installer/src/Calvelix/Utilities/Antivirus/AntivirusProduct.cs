/*
 * Holds a product name and its executable path, both fixed at construction; the debugger shows the
 * name.
 */
using System.Diagnostics;

namespace Calvelix.Utilities.Antivirus
{
    [DebuggerDisplay("{Name}")]
    public class AntivirusProduct
    {        
        public AntivirusProduct(string name, string pathToExe)
        {
            Name       = name;
            PathToExe  = pathToExe;
        }

        public string Name { get; }

        public string PathToExe { get; }
    }
}
