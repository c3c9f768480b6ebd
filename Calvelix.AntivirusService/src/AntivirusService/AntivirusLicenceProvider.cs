/*
 * Holds the licence record supplied from outside and exposes its id and path, which read as 0 and
 * null until a record is set; both hubs read it to gate scanning and engine start.
 */
using Calvelix.AntivirusLibrary.AntivirusContracts;

namespace Calvelix.AntivirusService
{
    public class AntivirusLicenceProvider
    {
        #region public methods

        public void SetLicenseInformation(LicenceInformation information)
        {
            LicenseInformation = information;
        }

        #endregion

        #region public properties

        public uint LicenseId => LicenseInformation?.LicenceId ?? 0;
        public string LicensePath => LicenseInformation?.LicencePath;
        public LicenceInformation LicenseInformation { get; private set; }

        #endregion
    }
}
