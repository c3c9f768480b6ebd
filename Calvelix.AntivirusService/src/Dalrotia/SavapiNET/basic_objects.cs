using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices; // Necessary for unmanaged code
using System.Text.RegularExpressions;
using System.Threading;

using Dalrotia.SavapiNET;

/**********************
* - BASIC STRUCTURES -
**********************/
namespace Dalrotia.SavapiNET
{
    /// <summary>
    /// Temporarily moves engine definition and data files into a side folder under the engine
    /// directory, and moves them back on undo or dispose. Use one instance per move; the side
    /// folder path is the only state.
    /// </summary>
    public sealed class EngineReloadHelper : IDisposable
    {
        /// <summary>
        /// Contents of one .desc file: the DefSet name from its header and the file names listed in
        /// its File: lines.
        /// </summary>
        internal class Description
        {
            public string              DefsetNameFromDescription;
            public List< string > Objects = new List< string >();
        }

        private readonly string _engineDirectory;

        private string  _movedDirectory;

        private int _countRetry = 5;
        private int _timeout    = 1000;// ms

        public EngineReloadHelper(string engineDirectory)
        {
            _engineDirectory = engineDirectory;
        }

        public string MovedDirectory
        {
            get { return _movedDirectory; }
        }

        /// <summary>
        /// Moves the engine's files into a new subfolder of the engine directory. This order
        /// matters. The two .desc files are parsed first, while they are still in place, because
        /// their File: entries name the objects to move. Then the .desc files themselves are moved.
        /// Finally, every remaining top-level file is moved.
        /// </summary>
        public void MoveEngineFiles()
        {
            // The folder name comes from Environment.TickCount, which can be negative after the
            // counter wraps, for example "-12345". The folder is created inside the directory
            // being emptied. Because MoveModifiedFiles only looks at top-level files, it never
            // tries to move this folder into itself.
            _movedDirectory = Path.Combine(_engineDirectory, Environment.TickCount.ToString());

            if (!Directory.Exists(_movedDirectory))
            {
                Directory.CreateDirectory(_movedDirectory);
            }

            var lastEngineDesc = GetEngineDesc(Path.Combine(_engineDirectory, "last_engine.desc"));
            var lastVersionDesc = GetEngineDesc(Path.Combine(_engineDirectory, "last_version.desc"));

            // The listed names are combined with the engine directory as relative paths. Entries
            // whose files are already gone are skipped by SafeMove.
            lastEngineDesc.Objects.ForEach(MoveFileToRollback);
            lastVersionDesc.Objects.ForEach(MoveFileToRollback);

            // Path.Combine with a single argument returns that argument unchanged, so this is just
            // the bare file name.
            MoveDescFileToRollback(Path.Combine("last_engine.desc" ));
            MoveDescFileToRollback(Path.Combine("last_version.desc"));

            // Sweeps up every top-level file not covered by the .desc lists. Subdirectories and
            // their contents stay where they are.
            MoveModifiedFiles(_engineDirectory, _movedDirectory);
        }

        /// <summary>
        /// Moves every file directly inside oldDir to the same name under newDir. It does not
        /// recurse into subdirectories.
        /// </summary>
        private void MoveModifiedFiles(string oldDir, string newDir)
        {
            foreach (var file in Directory.GetFiles(oldDir, "*", SearchOption.TopDirectoryOnly))
            {
                var originalPath = Path.Combine(oldDir, Path.GetFileName(file));
                var rollbackPath = Path.Combine(newDir, Path.GetFileName(file));
                SafeMove(originalPath, rollbackPath);
            }
        }

        private void MoveDescFileToRollback(string file)
        {
            var oldFile = Path.Combine(_engineDirectory, file);
            if (!File.Exists(oldFile))
            {
                return;
            }

            var newFile = Path.Combine(_movedDirectory, file);
            SafeMove(oldFile, newFile);
        }

        /// <summary>
        /// Reverses MoveEngineFiles using the copies of the .desc files held in the side folder. It
        /// throws if no move is pending. This includes a second call, because the folder path is
        /// cleared at the end.
        /// </summary>
        public void UndoMoveEngineFiles()
        {
            if (string.IsNullOrEmpty(_movedDirectory))
            {
                throw new Exception("move engine files first!");
            }

            // These are read from the side folder, not the engine directory, so the object lists
            // match what was moved out.
            var oldLastEngine = GetEngineDesc(Path.Combine(_movedDirectory, "last_engine.desc"));
            var oldLastVersionDesc = GetEngineDesc(Path.Combine(_movedDirectory, "last_version.desc"));

            oldLastEngine.Objects.ForEach(MoveFileToOriginal);
            oldLastVersionDesc.Objects.ForEach(MoveFileToOriginal);

            MoveDescFileToOriginal(Path.Combine("last_engine.desc"));
            MoveDescFileToOriginal(Path.Combine("last_version.desc"));

            // Returns anything left in the side folder, so the non-recursive delete below can
            // succeed. Directory.Delete throws if the folder still holds any file or subdirectory.
            MoveModifiedFiles(_movedDirectory, _engineDirectory);

            //delete rollback directory
            Directory.Delete(_movedDirectory);

            // Clearing the path marks the helper as having nothing to undo. A later Undo or
            // Dispose will then throw.
            _movedDirectory = string.Empty;
        }

        /// <summary>
        /// Moves one file and tolerates it being missing: if the source does not exist, nothing
        /// happens and no error is raised. Any IOException, such as a file locked by the engine, is
        /// retried. The loop allows _countRetry + 1 attempts, so with 5 retries and 1000 ms that is
        /// 6 tries and up to about 5 seconds of sleeping. The IOException from the final attempt is
        /// rethrown to the caller.
        /// </summary>
        private void SafeMove(string oldPath, string newPath)
        {
            if (!File.Exists(oldPath))
            {
                return;
            }

            for (var i = 0; i <= _countRetry; i++)
            {
                try
                {
                    File.Move(oldPath, newPath);
                    break;
                }
                catch (IOException)
                {
                    // Only the last attempt rethrows. Earlier failures sleep and try again, so the
                    // original exception from those attempts is lost.
                    if (i == (_countRetry))
                    {
                        throw;
                    }

                    Thread.Sleep(_timeout);
                }
            }
        }

        private void MoveDescFileToOriginal(string file)
        {
            var oldFile = Path.Combine(_movedDirectory, file);
            if (!File.Exists(oldFile))
            {
                return;
            }

            var newFile = Path.Combine(_engineDirectory, file);
            SafeMove(oldFile, newFile);
        }

        /// <summary>
        /// Parses a .desc file. A missing file yields an empty Description, with a null name and no
        /// objects, instead of an error. The DefSet name is taken from the first matching header
        /// line only; later header lines are ignored. Each "File:" line adds its value trimmed. For
        /// example, "  File: a.dat  " adds "a.dat". Duplicates are kept.
        /// </summary>
        internal static Description GetEngineDesc(string path)
        {
            var result = new Description();
            if (!File.Exists(path))
            {
                return result;
            }

            var lines = File.ReadAllLines(path);

            var defsetNameRegex  = new Regex(@"^Format version: \d+ DefSet name: (.+)$");
            var defsetFileRegex  = new Regex(@"^\s*File: (.+)$");

            foreach (var line in lines)
            {
                // Once a name has been found, the header regex is no longer evaluated for the
                // remaining lines.
                if (string.IsNullOrEmpty(result.DefsetNameFromDescription))
                {
                    var defsetName = defsetNameRegex.Match(line);
                    if (defsetName.Success && defsetName.Groups.Count >= 2)
                    {
                        result.DefsetNameFromDescription = defsetName.Groups[1].Value;
                    }
                }

                var fileMatch = defsetFileRegex.Match(line);
                if (!fileMatch.Success || fileMatch.Groups.Count < 2)
                {
                    continue;
                }

                result.Objects.Add(fileMatch.Groups[1].Value.Trim());
            }

            return result;
        }

        /// <summary>
        /// Disposing restores the moved files. Disposing without a prior MoveEngineFiles, or
        /// disposing twice, throws from UndoMoveEngineFiles.
        /// </summary>
        public void Dispose()
        {
            UndoMoveEngineFiles();
        }

        private void MoveFileToRollback(string file)
        {
            SafeMove(Path.Combine(_engineDirectory, file), Path.Combine(_movedDirectory, file));
        }

        private void MoveFileToOriginal(string file)
        {
            SafeMove(Path.Combine(_movedDirectory, file), Path.Combine(_engineDirectory, file));
        }
    }

    /// <summary>
    /// <para>When a warning or error occurs, SAVAPI reports it by its error code. To keep developers from decoding these error codes when an event occurs, SAVAPI provides an event for that too.</para>
    /// <para>This event is fired as soon as a warning or error notification is received from SAVAPI.</para>
    /// <para>Used by a SAVAPIWarningEventHandler delegate.</para>
    /// <para>Derived from the EventArgs Base Class.</para>
    /// </summary>
    ///
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Code of the error/warning
        /// </summary>
        public string ErrorCode
        {
            //implements the ToString method of ErrorCodes
            get
            {
                // An enumeration exception takes precedence over ErrorData and is reported by its
                // message.
                if (Exception != null)
                {
                    return Exception.Message;
                }

                // The numeric code is interpreted in a different enum depending on the level.
                // Levels not listed here yield an empty string.
                switch (ErrorData.ErrorLevel)
                {
                    case ErrorLevel.Unknown:
                    case ErrorLevel.Error:
                        return ((Status)ErrorData.Code).ToString();
                    case ErrorLevel.Warning:
                        return ((ScanWarnings)ErrorData.Code).ToString();
                    case ErrorLevel.Info:
                        return ((ScanInfo)ErrorData.Code).ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Struct with detailed data about the error or warning
        /// </summary>
        public ErrorData ErrorData { get; private set; }

        /// <summary>
        /// Exception when enumeration folder fails
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Constructor of the event
        /// </summary>
        internal ErrorEventArgs(Callback callback)
        {
            // Each callback constructor accepts only its own callback type and throws
            // ArgumentException otherwise. The unmanaged data is marshalled into a managed struct
            // right away, while the pointer is still valid during the callback.
            if (callback.Type != (uint)CallbackType.ERROR)
            {
                throw new ArgumentException();
            }

            ErrorData = (ErrorData)Marshal.PtrToStructure(callback.Cb.Data, typeof(ErrorData));
        }

        internal ErrorEventArgs(ErrorData errorData, Exception exception)
        {
            ErrorData = errorData;
            Exception = exception;
        }
    }

    /// <summary>
    /// Allows you to specify a False Positive Control (FPC) blackout timeout. This enables SAVAPI to return a new status DETET_BLACKOUT for a recently detected object, if the object is detected again after the timeout
    /// </summary>
    public class FalsePositiveControl
    {
        /// <summary>
        /// Specifies the amount of time (in milliseconds) to wait until SAVAPI returns a new status DETET_BLACKOUT for a recently detected object, if the object is detected again. If this option is not set, the default is 10000 milliseconds
        /// </summary>
        public uint BlackoutTimeout
        {
            // This is write-only. It forwards to the global options, which pass the value to
            // SetOptions immediately.
            set { Savapi.GlobalOptions.FpcBlackoutTimeout = value; }
        }

        /// <summary>
        /// Specifies the number of retries before the FPC blackout timeout is returned. The default is 5
        /// </summary>
        public uint BlackoutRetries
        {
            set { Savapi.GlobalOptions.FpcBlackoutRetries = value; }
        }
    }

    /// <summary>
    /// Gives information about the file which is about to be scanned
    /// </summary>
    public class FileStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Struct with information about the status of a file that is scanned or modified
        /// </summary>
        public FileStatusData FileStatusData { get; private set; }

        /// <summary>
        /// Constructor of the event
        /// </summary>
        internal FileStatusEventArgs(Callback callback)
        {
            if (callback.Type != (uint)CallbackType.FILE_STATUS)
            {
                throw new ArgumentException();
            }

            FileStatusData = (FileStatusData)Marshal.PtrToStructure(callback.Cb.FStatus, typeof(FileStatusData));
        }
    }

    /// <summary>
    /// Provides global settings for SAVAPI; Property setter call SetOptions
    /// </summary>
    public class SavapiGlobalOptions
    {
        /// <summary>
        /// This setting gives a list of extensions to be scanned
        /// </summary>
        public string OnAccessExtensionsList
        {
            set { Savapi.SetOptions(SavapiGlobalOption.Create(SavapiGlobalOptionNameEncoding.OnAccessExtensionsList, value)); }
        }

        /// <summary>
        /// With this setting you can exclude some files from On-Access scanning
        /// </summary>
        public string OnAccessExceptedFiles
        {
            set { Savapi.SetOptions(SavapiGlobalOption.Create(SavapiGlobalOptionNameEncoding.OnAccessExceptedFiles, value)); }
        }

        /// <summary>
        /// With this setting you can exclude some processes from On-Access scanning
        /// </summary>
        public string OnAccessExceptedProcesses
        {
            set { Savapi.SetOptions(SavapiGlobalOption.Create(SavapiGlobalOptionNameEncoding.OnAccessExceptedProcesses, value)); }
        }

        /// <summary>
        /// With this setting you can scan the objects after they have been modified
        /// </summary>
        public bool OnAccessScanAtFileChanges
        {
            // Booleans are sent as the option value encodings True and False, not as text.
            set { Savapi.SetOptions(SavapiGlobalOption.Create(SavapiGlobalOptionNameEncoding.OnAccessScanAtFileChanges, value ? SavapiGlobalOptionValueEncoding.True : SavapiGlobalOptionValueEncoding.False)); }
        }

        /// <summary>
        /// With this setting you can activate or deactivate the scanning of objects on network drives
        /// </summary>
        public bool OnAccessScanNetworkDrives
        {
            set { Savapi.SetOptions(SavapiGlobalOption.Create(SavapiGlobalOptionNameEncoding.OnAccessScanNetworkDrives, value ? SavapiGlobalOptionValueEncoding.True : SavapiGlobalOptionValueEncoding.False)); }
        }

        /// <summary>
        /// With this setting you can activate or deactivate the caching of results of previous scans of objects on network drives
        /// </summary>
        public bool OnAccessCacheScanNetworkDrives
        {
            set { Savapi.SetOptions(SavapiGlobalOption.Create(SavapiGlobalOptionNameEncoding.OnAccessCacheScanNetworkDrives, value ? SavapiGlobalOptionValueEncoding.True : SavapiGlobalOptionValueEncoding.False)); }
        }

        /// <summary>
        /// With this setting you can give a timeout for an OnAccess scan.
        /// </summary>
        public uint OnAccessScanTimeout
        {
            // Numeric options are passed as decimal text. For example, 3000 is sent as "3000".
            set { Savapi.SetOptions(SavapiGlobalOption.Create(SavapiGlobalOptionNameEncoding.OnAccessScanTimeout, value.ToString())); }
        }

        /// <summary>
        /// Specifies the amount of time (in milliseconds) to wait until SAVAPIPKG returns a new status DETECT_BLACKOUT for a recently detected object, if the object is detected again. If this option is not set, the default is 10000 milliseconds
        /// </summary>
        public uint FpcBlackoutTimeout
        {
            set { Savapi.SetOptions(SavapiGlobalOption.Create(SavapiGlobalOptionNameEncoding.FpcBlackoutTimeout, value.ToString())); }
        }

        /// <summary>
        /// Specifies the number of retries before the FPC blackout timeout is returned. The default is 5
        /// </summary>
        public uint FpcBlackoutRetries
        {
            set { Savapi.SetOptions(SavapiGlobalOption.Create(SavapiGlobalOptionNameEncoding.FpcBlackoutRetries, value.ToString())); }
        }

        /// <summary>
        /// Sets the Time-To-Live for the responses of malware findings for the custom responder for OnAccess.
        /// </summary>
        public uint OnAccessMalwareResponseTtl
        {
            set { Savapi.SetOptions(SavapiGlobalOption.Create(SavapiGlobalOptionNameEncoding.OnAccessMalwareResponseTtl, value.ToString())); }
        }

        /// <summary>
        /// Allows you to specify the proxy (host name or IP address plus port number, e.g. proxy.example:8080 or 203.0.113.99:8080) which requests to the Macro Web are sent through.
        /// </summary>
        public string Proxy
        {
            set { Savapi.SetOptions(SavapiGlobalOption.Create(SavapiGlobalOptionNameEncoding.Proxy, value)); }
        }
    }

    /// <summary>
    /// <para>When a log event occurs, SAVAPI reports it by two parameters. To keep developers from decoding these parameters when a log event occurs, SAVAPIPKG provides an event with two parameters which are self explanatory.</para>
    /// <para>This event is fired as soon as a log notification is received from SAVAPI.</para>
    /// <para>Used by a LoggingEventHandler delegate.</para>
    /// <para>Derived from the EventArgs Base Class.</para>
    /// </summary>
    public class LoggerEventArgs : EventArgs
    {
        /// <summary>
        /// Informational user message reported by SAVAPI
        /// </summary>
        public string LogMessage { get; private set; }

        /// <summary>
        /// Reported log level
        /// </summary>
        public LoggingLevel LogLevel { get; private set; }

        public LoggerEventArgs(LoggingLevel logLevel, string logMessage)
        {
            LogLevel = logLevel;
            LogMessage = logMessage;
        }
    }

    /// <summary>
    /// Sets OnAccess configuration
    /// </summary>
    public class OnAccess
    {
        /// <summary>
        /// This setting gives a list of extensions to be scanned
        /// </summary>
        public string ExtensionsList
        {
            // The OnAccess setters are write-only shortcuts that forward to SavapiGlobalOptions.
            // Each assignment calls SetOptions at once.
            set { Savapi.GlobalOptions.OnAccessExtensionsList = value; }
        }

        /// <summary>
        /// With this setting you can exclude some files from On-Access scanning
        /// </summary>
        public string ExceptedFiles
        {
            set { Savapi.GlobalOptions.OnAccessExceptedFiles = value; }
        }

        /// <summary>
        /// With this setting you can exclude some processes from On-Access scanning
        /// </summary>
        public string ExceptedProcesses
        {
            set { Savapi.GlobalOptions.OnAccessExceptedProcesses = value; }
        }

        /// <summary>
        /// With this setting you can scan the objects after they have been modified
        /// </summary>
        public bool ScanAtFileChanges
        {
            set { Savapi.GlobalOptions.OnAccessScanAtFileChanges = value; }
        }

        /// <summary>
        /// With this setting you can activate or deactivate the scanning of objects on network drives
        /// </summary>
        public bool ScanNetworkDrives
        {
            set { Savapi.GlobalOptions.OnAccessScanNetworkDrives = value; }
        }

        /// <summary>
        /// With this setting you can activate or deactivate the caching of results of previous scans of objects on network drives
        /// </summary>
        public bool CacheScanNetworkDrives
        {
            set { Savapi.GlobalOptions.OnAccessCacheScanNetworkDrives = value; }
        }

        /// <summary>
        /// With this setting you can give a timeout for an OnAccess scan.
        /// </summary>
        public uint ScanTimeout
        {
            set { Savapi.GlobalOptions.OnAccessScanTimeout = value; }
        }
    }

    /// <summary>
    /// Gives information about result of On access mechanism
    /// </summary>
    public class OnAccessFileResultEventArgs : EventArgs
    {
        /// <summary>
        /// Struct with information about the status of a file that is blocked by OnAccess mechanism
        /// </summary>
        public OnAccessFileResult OnAccessFileResult { get; private set; }

        /// <summary>
        /// A value to decide what to do with suspected file if OnAccessResponseMode.Event mode is enabled
        /// </summary>
        public OnAccessScanAction OnAccessScanAction { get; set; }

        /// <summary>
        /// Constructor of the event
        /// </summary>
        internal OnAccessFileResultEventArgs(Callback callback)
        {
            if (callback.Type != (uint)CallbackType.ON_ACCESS_FILE_RESULT)
            {
                throw new ArgumentException();
            }

            OnAccessFileResult = (OnAccessFileResult)Marshal.PtrToStructure(callback.Cb.OnAccessFileResultData, typeof(OnAccessFileResult));
        }
    }

    /// <summary>
    /// Gives information about OnAccess instance of Scanner which can be used to get file path which is attempted to be accessed
    /// </summary>
    public class OnAccessInstanceEventArgs : EventArgs
    {
        public Scanner scanner;

        public OnAccessInstanceEventArgs OnAccessInstanceData
        {
            get; private set;
        }

        /// <summary>
        /// Wraps an existing Scanner; the reference is stored as given.
        /// </summary>
        internal OnAccessInstanceEventArgs(ref Scanner scanner)
        {
            this.scanner = scanner;
        }

        /// <summary>
        /// Builds a new Scanner around the native handle passed in.
        /// </summary>
        internal OnAccessInstanceEventArgs(ref IntPtr intPtr)
        {
            this.scanner = new Scanner(ref intPtr);
        }
    }

    /// <summary>
    /// Gives information about the archive which is about to be scanned
    /// </summary>
    public class OpenArchiveEventArgs : EventArgs
    {
        /// <summary>
        /// Struct with information about an archive that is just about to be scanned
        /// </summary>
        public OpenArchiveData OpenArchiveData { get; private set; }

        /// <summary>
        /// Set this flag to cancel scanning of the archive
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Constructor of the event
        /// </summary>
        internal OpenArchiveEventArgs(Callback callback)
        {
            if (callback.Type != (uint)CallbackType.OPEN_ARCHIVE)
            {
                throw new ArgumentException();
            }

            OpenArchiveData = (OpenArchiveData)Marshal.PtrToStructure(callback.Cb.Open, typeof(OpenArchiveData));
        }
    }

    public class PreScanEventArgs : EventArgs
    {
        /// <summary>
        /// Struct with information about an archive that is just about to be scanned
        /// </summary>
        public PreScanData PreScanData { get; private set; }

        /// <summary>
        /// Set this flag to cancel scan
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Constructor of the event
        /// </summary>
        internal PreScanEventArgs(Callback callback)
        {
            if (callback.Type != (uint)CallbackType.PRE_SCAN)
            {
                throw new ArgumentException();
            }

            PreScanData = (PreScanData)Marshal.PtrToStructure(callback.Cb.PreScan, typeof(PreScanData));
        }
    }

    public class ReloadEngineEventArgs : EventArgs
    {
        /// <summary>
        /// Reload event
        /// </summary>
        public ReloadEvent ReloadEvent { get; set; }

        /// <summary>
        /// Unlike the callback-based events, this one is built directly from a ReloadEvent value,
        /// with no type check.
        /// </summary>
        public ReloadEngineEventArgs(ReloadEvent reloadEvent)
        {
            ReloadEvent = reloadEvent;
        }
    }

    public class ReportContentEventArgs : EventArgs
    {
        /// <summary>
        /// Struct with information about report content
        /// </summary>
        public ReportContentData ReportContentData { get; private set; }

        /// <summary>
        /// Constructor of the event
        /// </summary>
        internal ReportContentEventArgs(Callback callback)
        {
            if (callback.Type != (uint)CallbackType.REPORT_CONTENT)
            {
                throw new ArgumentException();
            }

            ReportContentData = (ReportContentData)Marshal.PtrToStructure(callback.Cb.ReportContent, typeof(ReportContentData));
        }
    }

    public class ReportProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Struct with fresh progress information
        /// </summary>
        public ReportProgressData ReportProgressData { get; private set; }

        /// <summary>
        /// Constructor of the event
        /// </summary>
        internal ReportProgressEventArgs(Callback callback)
        {
            if (callback.Type != (uint)CallbackType.REPORT_PROGRESS)
            {
                throw new ArgumentException();
            }

            ReportProgressData = (ReportProgressData)Marshal.PtrToStructure(callback.Cb.ReportProgress, typeof(ReportProgressData));
        }
    }

    public class ReportScanDetailsEventArgs : EventArgs
    {
        /// <summary>
        /// Struct with information about scan statistics
        /// </summary>
        public ReportScanDetailsData ReportScanDetails { get; private set; }

        /// <summary>
        /// Constructor of the event
        /// </summary>
        internal ReportScanDetailsEventArgs(Callback callback)
        {
            if (callback.Type != (uint)CallbackType.REPORT_SCAN_DETAILS)
            {
                throw new ArgumentException();
            }

            ReportScanDetails = (ReportScanDetailsData)Marshal.PtrToStructure(callback.Cb.ReportScanDetails, typeof(ReportScanDetailsData));
        }
    }
}
