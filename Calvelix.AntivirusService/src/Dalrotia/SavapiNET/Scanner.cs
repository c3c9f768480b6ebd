using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dalrotia.SavapiNET
{
    /// <include file="Doc.xml" path="doc/SavapiNET/ScannerClass/*" />
    public class Scanner : IScanner, IDisposable
    {
        /// <summary>
        /// Handle to native Savapi Scanner instance
        /// Pointer to the Savapi Instance which provides access to the Scanner
        /// </summary>
        private IntPtr _scannerPtr;

        /// <summary>
        /// Handles passing job to Thread Pool and synchronization of threads
        /// WaitHandle for finishing all tasks enqueued to Thread Pool by ScannerMain
        /// </summary>
        private readonly ThreadAgent _threadAgent;

        /// <summary>
        /// Delegate passed to Savapi API which is called by each scan iteration
        /// </summary>
        private ScannerCallback _reportFileStatus;

        /// <summary>
        /// Delegate passed to Savapi API which is called in case of an error
        /// </summary>
        private ScannerCallback _reportError;

        /// <summary>
        /// Delegate passed to Savapi API which is called before each scan iteration
        /// </summary>
        private ScannerCallback _preScan;

        /// <summary>
        /// Delegate passed to Savapi API which is called when an archive is opened
        /// </summary>
        private ScannerCallback _openArchive;

        /// <summary>
        /// Delegate passed to Savapi API which is called after file scan is finished to report progress
        /// </summary>
        private ScannerCallback _reportProgress;

        /// <summary>
        /// Delegate passed to Savapi API which is called after file scan is finished to report detections inside file content
        /// </summary>
        private ScannerCallback _reportContent;

        /// <summary>
        /// Delegate passed to Savapi API which is called after file scan is finished to report scan details
        /// </summary>
        private ScannerCallback _reportScanDetails;

        /// <summary>
        /// Delegate passed to Savapi API which is called to report On-Access scanning result
        /// </summary>
        private ScannerCallback _onAccessFileResult;

        /// <summary>
        /// Delegate passed to Savapi API which is called to report APC scanning result and take AC action
        /// </summary>
        private ScannerCallback _onApcScan;

        /// <summary>
        /// Indicates whether a file scan is currently running
        /// </summary>
        private bool _isScanning;

        /// <summary>
        /// Dummy scanners wrap an existing native scanner and do not own the Savapi instance
        /// </summary>
        private bool _dummy;

        /// <summary>
        /// Native Savapi instance used by this scanner
        /// </summary>
        private SavapiInstance _savapiInstance;

        /// <summary>
        /// Configuration of Savapi Scanner
        /// </summary>
        private SavapiOptions _options;

        /// <summary>
        /// Event that is triggered when the file is scanned and the status is available
        /// </summary>
        public event EventHandler<FileStatusEventArgs> OnReportFileStatus;

        /// <summary>
        /// Event that is triggered when there is an error with the scanning of a file
        /// </summary>
        public event EventHandler<ErrorEventArgs> OnReportError;

        /// <summary>
        /// Event that is triggered before the scan of each file
        /// </summary>
        public event EventHandler<PreScanEventArgs> OnPreScan;

        /// <summary>
        /// Event that is triggered when the library wants to open the file
        /// </summary>
        public event EventHandler<OpenArchiveEventArgs> OnArchiveOpen;

        /// <summary>
        /// Event that is triggered after each file scan completed
        /// </summary>
        public event EventHandler<ReportProgressEventArgs> OnReportProgress;

        /// <summary>
        /// Event that is triggered after each file scan completed
        /// </summary>
        public event EventHandler<ReportContentEventArgs> OnReportContent;

        /// <summary>
        /// Event to report scan detail information
        /// </summary>
        public event EventHandler<ReportScanDetailsEventArgs> OnReportScanDetails;

        /// <summary>
        /// Event to report on-access scanning result
        /// </summary>
        public event EventHandler<OnAccessFileResultEventArgs> OnAccessFileResult;

        /// <summary>
        /// Event to report APC notification, including APC scanning result and file or process path information
        /// </summary>
        public event EventHandler<ApcScanEventArgs> OnApcScan;

        /// <summary>
        /// Configuration of Savapi Scanner
        /// </summary>
        public SavapiOptions Options
        {
            get { return _options; }
            set { _options = value; }
        }

        /// <summary>
        /// Property to control if scan is aborted. Can be used for multithreading
        /// </summary>
        private readonly ThreadSafeBool _scanAborted = new ThreadSafeBool();
        public bool ScanAborted
        {
            get { return _scanAborted.SafeValue; }
            set { _scanAborted.SafeValue = value;}
        }

        /// <summary>
        /// Monitors number of started scan tasks in order to wait for all of them to be completed
        /// </summary>
        private TaskDoneMonitor _taskDoneMonitor;

        /// <summary>
        /// Set TaskDoneMonitor, allows to monitor one Task between many Scanners
        /// </summary>
        public TaskDoneMonitor SetTaskDoneMonitor
        {
            // Lets several pool scanners report into one monitor, so a single Join waits for all
            // of them.
            set { _taskDoneMonitor = value; }
        }

        /// <summary>
        /// Scanner used in a pool; it does not create its own thread agent and task monitor
        /// </summary>
        private bool _poolScanner = false;

        /// <summary>
        /// Shared by all scanners; its participants are the live non-dummy scanners.
        /// </summary>
        static Barrier _barrier;
        public static Mutex globalMutex;

        /// <summary>
        /// Synchronization of ReloadEngine when called from multiple Threads
        /// </summary>
        private Mutex _scannerMutex;

        /// <summary>
        /// User custom data. It's designed for passing an object to callback function.
        /// </summary>
        public ScannerUserData userData;

        /// <summary>
        /// Static, so one subscription list serves every scanner.
        /// </summary>
        public static EventHandler<ReloadEngineEventArgs> EngineReload;

        /// <summary>
        /// Creates the options, prepares and registers the callbacks and subscribes to engine reload events
        /// </summary>
        private void SubscribeAndInitEngineReloadHandling()
        {
            Options = new SavapiOptions(this);
            CreateHandlers();
            SetHandlers();
            // Dummy scanners have no SavapiInstance or _scannerMutex of their own, so they must
            // stay out of engine reloads.
            if (!_dummy && Savapi.EngineReloadHandling == EngineReloadHandling.Automatic)
                EngineReload += HandleEngineReloadEvents;
        }

        /// <include file="Doc.xml" path="doc/SavapiNET/ScannerCtor/*" />
        public Scanner(bool poolScanner = false)
        {
            this._poolScanner = poolScanner;
            // CreateSyncStrctures must run before any scanner is constructed, or globalMutex and
            // _barrier are null. The mutex keeps barrier participant changes here and in Dispose
            // from interleaving.
            globalMutex.WaitOne();
            try
            {
                AllocHGlobal();
                if (!_poolScanner)
                {
                    _threadAgent = new ThreadAgent();
                    _taskDoneMonitor = new TaskDoneMonitor();
                }
                _scannerMutex = new Mutex();
                _dummy = false;
                _savapiInstance = new SavapiInstance();
                _savapiInstance.Initialize();
                SubscribeAndInitEngineReloadHandling();
                // Added last, so a constructor that throws earlier never leaves a barrier
                // participant that would never signal.
                _barrier.AddParticipant();
            }
            finally
            {
                globalMutex.ReleaseMutex();
            }
        }

        // Ctor for Dummy
        internal Scanner(ref IntPtr scannerPtr)
        {
            // The pointer belongs to another scanner; Dispose never frees it for a dummy.
            _scannerPtr = scannerPtr;
            _threadAgent = new ThreadAgent();
            _dummy = true;
            SubscribeAndInitEngineReloadHandling();
        }

        /// <include file="Doc.xml" path="doc/SavapiNET/ScannerScanFile/*" />
        public Status ScanFile(string filePath)
        {
            // Counted before waiting on the mutex, so AbortScan's Join also waits for calls queued
            // on the mutex. Pool scanners get no monitor in the constructor, so SetTaskDoneMonitor
            // must be called before scanning.
            _taskDoneMonitor.AddTask();
            _scannerMutex.WaitOne();
            var status = Status.SAVAPI_OK;
            try
            {
                _isScanning = true;
                // An aborted scanner skips the native call and still returns SAVAPI_OK.
                if (!ScanAborted)
                    status = SavapiLib.ScannerScanFile_(_scannerPtr, filePath);
            }
            finally
            {
                _isScanning = false;
                _scannerMutex.ReleaseMutex();
                _taskDoneMonitor.TaskDone();
            }
            return status;
        }

        /// <include file="Doc.xml" path="doc/SavapiNET/ScannerScanDirectory/*" />
        public void ScanDirectory(string directoryPath)
        {
            try
            {
                // Returns once the job is queued. Failures inside the job are reported through
                // HandleException, not thrown here.
                this._threadAgent.EnqueueJob(directoryPath, this.FileAgent, this.HandleException);
            }
            // Exceptions from setting up or enqueueing a job
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        /// <include file="Doc.xml" path="doc/SavapiNET/ScannerAbortScan/*" />
        public void AbortScan()
        {
            // Set before the native abort so ScanFile calls still waiting on the mutex skip the
            // scan.
            ScanAborted = true;
            var flags = new ScanControlFlags();
            Savapi.HandleCriticalError(SavapiLib.ScannerAbortScan(_scannerPtr, 1, ref flags));
            // Pool scanners leave ScanAborted set; whoever owns the pool has to clear it before
            // the next scan.
            if (!_poolScanner)
            {
                _threadAgent.CancelJobs();
                _taskDoneMonitor.Join();
                // Reset only after every counted task is done, so no queued scan sees the flag
                // cleared too early.
                ScanAborted = false;
            }
        }

        /// <summary>
        /// Reports an exception from setting up or running a scan job as a generic error
        /// </summary>
        /// <param name="e">Exception to handle</param>
        private void HandleException(Exception e)
        {
            OnReportError.SafeRaise(this, new ErrorEventArgs(new ErrorData
            {
                Category = ErrorCategory.Generic,
                ErrorLevel = ErrorLevel.Error
            }, e));
        }

        public static void CreateSyncStrctures()
        {
            // Each non-dummy scanner is a participant. The post-phase action runs once per phase,
            // after the last participant calls SignalAndWait and before any of them is released.
            // So SignalReloadDone is raised exactly once per engine reload, after every native
            // scanner has been freed.
            _barrier = new Barrier(0, (barrier =>
                Savapi.EngineReloaded.SafeRaise(null, new ReloadEngineEventArgs(ReloadEvent.SignalReloadDone))));
            globalMutex = new Mutex();
        }

        public static void DisposeSyncStructures()
        {
            _barrier.Dispose();
            globalMutex.Dispose();
        }

        /// <summary>
        ///  ReloadEngineAsync is called from Event handler where async is not allowed
        /// </summary>
        private async void ReleaseEngineWrapper()
        {
            // Runs on the thread pool so the event handler returns at once. If EngineReload is
            // raised for all scanners on one thread, a synchronous barrier wait would block before
            // the remaining handlers ran, and no one would signal.
            await Task.Run(() => ReleaseScanner());
        }

        /// <summary>
        /// ReloadEngine is called by Savapi on ReloadEngine API call or whenever new engine update is available and can be done with engine reload.
        /// Furthermore, ReloadEngine is called by Savapi for each Scanner instance when Savapi->release() is called, as engine files upgraded
        /// and Savapi reinit is performed.
        /// </summary>
        private void ReloadEngine()
        {
            // Held so no scan uses _scannerPtr while it is freed and reallocated.
            _scannerMutex.WaitOne();
            try
            {
                // Callbacks are removed while the old pointer is still valid. They are set again
                // only after AllocHGlobal has produced the new one.
                UnsetHandlers();
                FreeHGlobal();
                _savapiInstance.Uninitialize();
                _savapiInstance.Initialize();
                AllocHGlobal();
                // Runs after AllocHGlobal, against the newly allocated native scanner.
                Options.Reload();
                SetHandlers();
            }
            finally
            {
                _scannerMutex.ReleaseMutex();
            }
        }

        private void AllocHGlobal()
        {
            ScannerOptions options;
            options = default(ScannerOptions);
            // Starts from default options; the native call writes the new scanner into
            // _scannerPtr.
            Savapi.HandleCriticalError(SavapiLib.ScannerAllocHGlobal(ref options, ref _scannerPtr));
        }

        private void FreeHGlobal()
        {
            Savapi.HandleCriticalError(SavapiLib.ScannerFreeHGlobal(ref _scannerPtr));
        }

        /// <summary>
        /// SetHandlers and UnsetHandlers are needed due to the ReleaseEngine and ReloadEngine
        /// We want to handle the memory properly so we kind of need unset and set the delegates
        /// </summary>
        private void SetHandlers()
        {
            // Ids must match those in UnsetHandlers so each registration can be removed.
            SetHandler(0, _reportFileStatus);
            SetHandler(3, _reportError);
            SetHandler(4, _preScan);
            SetHandler(5, _openArchive);
            SetHandler(6, _reportProgress);
            SetHandler(7, _reportContent);
            SetHandler(8, _reportScanDetails);
            SetHandler(9, _onAccessFileResult);
            SetHandler(10, _onApcScan);
        }

        /// <summary>
        /// UnsetHandlers - for the release and reload of the engine
        /// </summary>
        private void UnsetHandlers()
        {
            UnsetHandler(0, _reportFileStatus);
            UnsetHandler(3, _reportError);
            UnsetHandler(4, _preScan);
            UnsetHandler(5, _openArchive);
            UnsetHandler(6, _reportProgress);
            UnsetHandler(7, _reportContent);
            UnsetHandler(8, _reportScanDetails);
            UnsetHandler(9, _onAccessFileResult);
            UnsetHandler(10, _onApcScan);
        }

        /// <summary>
        /// Prepares the delegates once and keeps them referenced so the GC does not collect them
        /// </summary>
        private void CreateHandlers()
        {
            // Set and unset must receive these same delegate instances for each callback id.
            _reportFileStatus = ReportFileStatus_;
            _reportError = ReportError_;
            _preScan = PreScan_;
            _openArchive = OpenArchive_;
            _reportProgress = ReportProgress_;
            _reportContent = ReportContent_;
            _reportScanDetails = ReportScanDetails_;
            _onAccessFileResult = OnAccessFileResult_;
            _onApcScan = OnApcScan_;
        }

        private void SetHandler(int callbackId, ScannerCallback callback)
        {
            Savapi.HandleCriticalError(SavapiLib.ScannerSetCallback(_scannerPtr, callbackId, callback));
        }

        private void UnsetHandler(int callbackId, ScannerCallback callback)
        {
            Savapi.HandleCriticalError(SavapiLib.ScannerUnsetCallback(_scannerPtr, callbackId, callback));
        }

        /// <summary>
        /// Callback function reporting the status of a scanned file. This
        /// delegate function is called from the Savapi API
        /// </summary>
        /// <param name="fileStatus">Pointer to the File Status Information Structure</param>
        private int ReportFileStatus_(ref CallbackData fileStatus)
        {
            OnReportFileStatus.SafeRaise(this, new FileStatusEventArgs(fileStatus));
            // Always returns 0, whatever the subscribers do.
            return 0;
        }

        /// <summary>
        /// Method to report error while scanning
        /// </summary>
        /// <param name="errorData"></param>
        private int ReportError_(ref CallbackData errorData)
        {
            OnReportError.SafeRaise(this, new ErrorEventArgs(errorData));
            return 0;
        }

        /// <summary>
        /// Method to scan a file Prescan
        /// </summary>
        /// <param name="preScanData">Pointer to the Prescan Information structure</param>
        private int PreScan_(ref CallbackData preScanData)
        {
            var e = new PreScanEventArgs(preScanData) { Cancel = false };
            OnPreScan.SafeRaise(this, e);
            // No subscriber leaves Cancel false, so 0 is returned and the scan proceeds; true
            // converts to 1.
            return Convert.ToInt32(e.Cancel);
        }

        /// <summary>
        /// Method for opening a file (archive)
        /// </summary>
        /// <param name="archiveData">Pointer to the Open Archive Information structure</param>
        private int OpenArchive_(ref CallbackData archiveData)
        {
            var e = new OpenArchiveEventArgs(archiveData) { Cancel = false };
            OnArchiveOpen.SafeRaise(this, e);
            // No subscriber leaves Cancel false, so 0 is returned and the archive is opened.
            return Convert.ToInt32(e.Cancel);
        }

        /// <summary>
        /// Method for reporting a progression while scanning
        /// </summary>
        /// <param name="progress">Pointer to the Progress Information structure</param>
        private int ReportProgress_(ref CallbackData progress)
        {
            OnReportProgress.SafeRaise(this, new ReportProgressEventArgs(progress));
            return 0;
        }

        /// <summary>
        /// Method for reporting details of the scanned file
        /// </summary>
        /// <param name="scanDetails">Pointer to the scan detailed report structure</param>
        private int ReportScanDetails_(ref CallbackData scanDetails)
        {
            OnReportScanDetails.SafeRaise(this, new ReportScanDetailsEventArgs(scanDetails));
            return 0;
        }

        /// <summary>
        /// Method for reporting details of the malicious content in a file
        /// </summary>
        /// <param name="scanContent">Pointer to the malicious content structure</param>
        private int ReportContent_(ref CallbackData scanContent)
        {
            OnReportContent.SafeRaise(this, new ReportContentEventArgs(scanContent));
            return 0;
        }

        /// <summary>
        /// Callback method for reporting file access
        /// </summary>
        /// <param name="onAccessFileResult">Pointer to the file access result structure</param>
        private int OnAccessFileResult_(ref CallbackData onAccessFileResult)
        {
            var e = new OnAccessFileResultEventArgs(onAccessFileResult) { OnAccessScanAction = OnAccessScanAction.Allow};
            OnAccessFileResult.SafeRaise(this, e);
            // Without a subscriber the file access is allowed; the enum value is returned as the
            // native result.
            return Convert.ToInt32(e.OnAccessScanAction);
        }

        /// <summary>
        /// Callback method for reporting process access
        /// </summary>
        /// <param name="apcScanData">Pointer to the file access result structure</param>
        private int OnApcScan_(ref CallbackData apcScanData)
        {
            var e = new ApcScanEventArgs(apcScanData) { ApcScanResult = ApcScanResult.Continue };
            OnApcScan.SafeRaise(this, e);
            // Without a subscriber the result is Continue.
            return Convert.ToInt32(e.ApcScanResult);
        }

        /// <include file="Doc.xml" path="doc/SavapiNET/ScannerIsScanning/*" />
        public bool IsScanning()
        {
            return _isScanning;
        }

        /// <include file="Doc.xml" path="doc/SavapiNET/ScannerGetSavapiInstance/*" />
        public IntPtr GetSavapiInstance()
        {
            return _scannerPtr;
        }

        /// <include file="Doc.xml" path="doc/SavapiNET/ScannerLock/*" />
        public void Lock()
        {
            // Dummies have no mutex, so Lock and Release do nothing for them. The mutex is the one
            // ScanFile and reloads take. It is reentrant, so the locking thread can still call
            // ScanFile.
            if (_dummy)
                return;
            this._scannerMutex.WaitOne();
        }

        /// <include file="Doc.xml" path="doc/SavapiNET/ScannerRelease/*" />
        public void Release()
        {
            if (_dummy)
                return;
            // Must be called on the thread that called Lock; Mutex.ReleaseMutex throws on any
            // other thread.
            this._scannerMutex.ReleaseMutex();
        }

        /// <include file="Doc.xml" path="doc/SavapiNET/ScannerDispose/*" />
        public void Dispose()
        {
            bool waitOutEngineReload = false;
            globalMutex.WaitOne();
            try
            {
                // This also runs for dummies and removes the callbacks from the shared native
                // scanner.
                UnsetHandlers();
                if (!this._dummy)
                {
                    FreeHGlobal();
                    _barrier.RemoveParticipant();
                    // Zero participants means this was the last non-dummy scanner. The library is
                    // uninitialized only then, outside globalMutex.
                    if (_barrier.ParticipantCount == 0)
                    {
                        // One last thread is going down, release the stuff
                        waitOutEngineReload = true;
                    }

                    // EngineReload is static, so only this scanner's subscription is removed and
                    // the others stay.
                    EngineReload -= HandleEngineReloadEvents;
                    _scannerMutex.Dispose();
                }
            }
            finally
            {
                globalMutex.ReleaseMutex();
            }

            if (waitOutEngineReload)
            {
                try
                {
                    Savapi.Uninitialize();
                }
                catch (Exception e)
                {
                    // The error is logged and swallowed so _savapiInstance is still uninitialized.
                    Console.Error.WriteLine("Unintialize error: " + e.Message);
                }

                _savapiInstance.Uninitialize();
            }

            // Dispose has already run, so the finalizer must not run it again.
            GC.SuppressFinalize(this);
        }

        ~Scanner()
        {
            Dispose();
        }

        /// <summary>
        /// Event handler for ReloadEngine, ReleaseEngineScanner -> Event subscribed install, thus the evnet handler has to decide when to run which method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventData"></param>
        private void HandleEngineReloadEvents(object sender, ReloadEngineEventArgs eventData)
        {
            switch (eventData.ReloadEvent)
            {
                case ReloadEvent.ReloadEngine:
                    ReloadEngine();
                    break;
                case ReloadEvent.ReleaseScannerForEngineReload:
                    ReleaseEngineWrapper();
                    break;
            }
        }

        /// <summary>
        /// Passes file to thread pool for scanning. Previous ScanFileInThread
        /// </summary>
        /// <param name="filePath">Path to the directory whose files should be scanned</param>
        private void FileAgent(string filePath)
        {
            ScanFile(filePath);
        }

        /// <summary>
        /// Releases the native scanner, waits for all scanners to do the same and then recreates it for the reloaded engine
        /// </summary>
        private void ReleaseScanner()
        {
            _scannerMutex.WaitOne();
            try
            {
                UnsetHandlers();
                FreeHGlobal();
                // Blocks until every non-dummy scanner has freed its native scanner. Then all of
                // them re-initialize. _scannerMutex stays held while waiting, so ScanFile, Lock
                // and ReloadEngine on this scanner block until the reload finishes.
                _barrier.SignalAndWait();
                _savapiInstance.Uninitialize();
                _savapiInstance.Initialize();
                AllocHGlobal();
                Options.Reload();
                SetHandlers();
            }
            finally
            {
                _scannerMutex.ReleaseMutex();
            }
        }
    }
}
