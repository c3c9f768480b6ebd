/*
 * Holds a licence number and the path of its licence file.
 */
namespace Calvelix.AntivirusLibrary.AntivirusContracts
{
    public class LicenceInformation
    {
        public uint LicenceId { get; set; }
        public string LicencePath { get; set; }
    }
}
