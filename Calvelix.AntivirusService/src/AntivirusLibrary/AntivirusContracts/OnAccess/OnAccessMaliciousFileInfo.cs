/*
 * Holds the file name and malware name reported by on-access scanning, fixed at construction and
 * exposed read-only.
 */
namespace Calvelix.AntivirusLibrary.AntivirusContracts.OnAccess
{
    public class OnAccessMaliciousFileInfo
    {
        private readonly string _malwareName;
        private readonly string _fileName;

        public OnAccessMaliciousFileInfo(string fileName, string malwareName)
        {
            _fileName = fileName;
            _malwareName = malwareName;
        }

        public string FileName => _fileName;

        public string MalwareName => _malwareName;
    }
}
