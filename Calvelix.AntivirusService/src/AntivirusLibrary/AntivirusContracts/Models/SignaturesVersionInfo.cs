/*
 * Holds an optional signature version number, written to JSON under the name vdfVersion.
 */
using Newtonsoft.Json;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.Models
{
    public class SignaturesVersionInfo
    {
        public SignaturesVersionInfo(int? vdfVersion)
        {
            VdfVersion = vdfVersion;
        }

        [JsonProperty("vdfVersion")]
        public int? VdfVersion { get; }
    }
}
