/*
 * Immutable record of an antivirus product's name and executable path; the debugger display shows
 * only the name.
 */
namespace Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;

using System.Diagnostics;

[DebuggerDisplay("{" + nameof(Name) + "}")]
public class AntivirusProduct
{
    public AntivirusProduct(string name, string pathToExe)
    {
        Name = name;
        PathToExe = pathToExe;
    }

    public string Name { get; }
    public string PathToExe { get; }
}
