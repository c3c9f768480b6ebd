/*
 * Declares a scanner type whose only member is a static logger obtained from ScanLogManager for
 * this class.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NLog;
using Calvelix.AntivirusLibrary.AntivirusContracts.Enums;
using Calvelix.AntivirusLibrary.Core.OnAccess;
using Calvelix.AntivirusLibrary.Core.Scanning.Filters;
using Calvelix.AntivirusLibrary.Core.Scanning.Scanning;
using Calvelix.AntivirusLibrary.Extensions;
using Calvelix.AntivirusLibrary.FileSystem;
using Calvelix.AntivirusLibrary.Logging;
using Calvelix.AntivirusService.Contracts.Enums;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using Calvelix.AntivirusService.Contracts.Models.Reporting;
using Calvelix.Utilities;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.Web;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces
{
    public class AntivirusScanner
    {
        /// <summary>
        /// Static, so every instance shares one logger, created during type initialization rather
        /// than once per object.
        /// </summary>
        private static readonly ILogger _logger = ScanLogManager.GetLogger<AntivirusScanner>();
    }
}
