/*
 * Observable model of one detected threat for Caliburn.Micro bindings. The constructor derives
 * file name, extension, directory and local found time once from the path and UTC time, and the
 * store fills the settable details afterwards. The new flag, resolve action, quarantine ids and
 * deletion mark go through Set, so bound views get change notifications for them. The
 * remaining-days text is not stored but computed from a calculator that the store shares with
 * every model.
 */
using Caliburn.Micro;
using AntivirusServiceContracts = Calvelix.AntivirusService.Contracts;
using System.IO;

namespace TelleRen.Threats.Models
{
    public class ThreatModel : PropertyChangedBase
    {
        private readonly IRemainingDaysInQuarantineCalculator _remainingDaysInQuarantineCalculator;
        private readonly DateTime _foundTimeUtc;
        /// <summary>
        /// Both quarantine strings start empty, and their setters turn null into empty, so readers
        /// never see null here.
        /// </summary>
        private string _quarantinePath = string.Empty;
        private string _quarantineItemId = string.Empty;
        private bool _isMarkedForDeletion;
        private bool _isNew;
        private AntivirusServiceContracts.Quarantine.Models.ThreatResolveAction _resolveAction;

        public ThreatModel(int id, string fullPath, DateTime foundTimeUtc, IRemainingDaysInQuarantineCalculator remainingDaysInQuarantineCalculator)
        {
            _remainingDaysInQuarantineCalculator = remainingDaysInQuarantineCalculator;
            _foundTimeUtc = foundTimeUtc;
            ThreatId = id;
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
            FileExtension = Path.GetExtension(fullPath);
            DirectoryName = Path.GetDirectoryName(fullPath);
            // ToLocalTime treats a value whose Kind is Unspecified as UTC; the UTC value is kept
            // separately for the remaining-days calculation.
            FoundTimeLocal = foundTimeUtc.ToLocalTime();
        }

        public int ThreatId { get; }
        public string FullPath { get; }
        public string FileName { get; }
        public string FileExtension { get; }
        public string DirectoryName { get; }
        public string Name { get; set; }
        public string Type { get; set; }
        public long SizeInBytes { get; set; }

        public bool IsNew
        {
            get { return _isNew; }
            set { Set(ref _isNew, value); }
        }

        public AntivirusServiceContracts.Quarantine.Models.ThreatResolveAction ResolveAction
        {
            get { return _resolveAction; }
            set { Set(ref _resolveAction, value); }
        }

        /// <summary>
        /// Plain auto-property like Name, Type and SizeInBytes, so setting it raises no change
        /// notification and bound views only see it when they read it again.
        /// </summary>
        public bool WasReviewed { get; set; }

        public string QuarantinePath
        {
            get { return _quarantinePath; }
            set { Set(ref _quarantinePath, value ?? string.Empty); }
        }

        public string QuarantineItemId
        {
            get { return _quarantineItemId; }
            set { Set(ref _quarantineItemId, value ?? string.Empty); }
        }

        public bool IsMarkedForDeletion
        {
            get { return _isMarkedForDeletion; }
            set { Set(ref _isMarkedForDeletion, value); }
        }

        public DateTime FoundTimeLocal { get; }

        public string RemainingDaysInQuarantine
        {
            // Recomputed on every read from the shared calculator, with no notification, so
            // changes to the retention settings show up only when a view reads the property again.
            get { return _remainingDaysInQuarantineCalculator.GetRemainingDays(_foundTimeUtc); }
        }

        public ScanDetails ScanDetails { get; set; }
    }
}
