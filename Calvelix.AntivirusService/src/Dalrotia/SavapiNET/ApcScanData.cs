namespace Dalrotia.SavapiNET
{
    #region Using Directives
    using System.Runtime.InteropServices;
    #endregion

    /// <summary>
    /// Filled by Marshal.PtrToStructure from native memory, so the field order must match the
    /// native layout.
    /// </summary>
    public struct ApcScanData
    {
        public FileDetails FileDetails;
        public ApcScanStage Stage;
        /// <summary>
        /// Marshalled as a native ANSI string pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string Hash;
        public int RiskRatingLevel;
        /// <summary>
        /// Native handles are kept private and used only to open the scanned-file stream.
        /// </summary>
        private System.IntPtr _savapiHandleToDetectedObject;
        private System.IntPtr _hStmDetectedObject;
        public uint Flags;
        public System.IntPtr SavapiInstance;
        #region Delegates

        #region Delegates for native methods

        private delegate int SetReportInfoAPC(System.IntPtr savapiInstance, ref ApcReportData reportData);

        #endregion

        #endregion

        /// <summary>
        /// A delegate field that no shown code assigns; calling SetReportInfo while it is null
        /// throws NullReferenceException.
        /// </summary>
        SetReportInfoAPC _setReportInfo;

        /// <summary>
        /// Provides the possibility to attach information to reported APC objects
        /// </summary>
        /// <param name="reportData">A <see cref="ApcReportData"/> instance</param>
        public int SetReportInfo(ref ApcReportData reportData)
        {
            return _setReportInfo(SavapiInstance, ref reportData);
        }

        /// <summary>
        /// Opens a stream to the content of the scanned file
        /// </summary>
        /// <returns> a <see cref="ScannedFileStream" /> instance </returns>
        public ScannedFileStream GetScannedFileStream()
        {
            // Every call creates a new stream over the same native handles.
            return new ScannedFileStream(SavapiInstance, _savapiHandleToDetectedObject, _hStmDetectedObject);
        }
    }
    

}
