using System.Linq;
using Calvelix.AntivirusService.Contracts.Models.Reporting;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    /// <summary>
    /// Filters out software updates on first time execution
    /// The filter will ignore files starting with update.eu.dl.sourceforge.net
    /// <param name="threatNames">The name string of the threat</param>
    /// <param name="path">The path to the file, that triggered the threat</param>
    /// 
    /// Example of the firefox update:
    ///    Info: update.eu.dl.sourceforge.net,Backdoor.Rourem_3,B1327EF6CE006DB076457991D33CF4E1,38,Backdoor.Dll32.Remcos.C,BC450878BF04CFB4CBDD291B632D148C
    /// path is: update.eu.dl.sourceforge.net
    /// threat  Backdoor.Rourem_3
    /// path is: B1327EF6CE006DB076457991D33CF4E1
    /// path is: 38
    /// threat  Backdoor.Dll32.Remcos.C
    /// path is: BC450878BF04CFB4CBDD291B632D148C
    /// </summary>
    public class SoftwareUpdateFilter : IOnAccessFileFilter
    {
        public bool ShouldBeIgnored(OnAccessScanReport report)
        {
            // Lower-cased first so both the host check and the "exe" check ignore case.
            var fileName = report.FileName.ToLower();
            var containsUpdateDlSource = fileName.Contains("update.eu.dl.sourceforge.net");
            var firefox = fileName.EndsWith("exe");
            // Both conditions must hold. A name that contains the host but does not end in "exe"
            // is still reported.
            return containsUpdateDlSource && firefox;
        }
    }
}
