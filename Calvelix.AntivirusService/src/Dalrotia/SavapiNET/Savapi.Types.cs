/*
 * Declares the enums, interop structs and scanner interface used to pass scan settings, callback
 * data and results to and from native code. String fields marked LPWStr are marshalled as pointers
 * to null-terminated UTF-16 strings, and the structs use default sequential layout, so the native
 * side reads fields in declared order. Report structs such as FileStatusData, ErrorData,
 * PreScanData and OpenArchiveData embed FileDetails, and some also embed MalwareInfo. IScanner
 * pairs one event per report kind with ScanFile, ScanDirectory and AbortScan.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;

namespace Dalrotia.SavapiNET
{
	public enum ApcScanStage
	{
		PreFilter,
		PreHashCheck,
		PreUpload,
		PostScan
	}

	public enum ApcScanResult
	{
		Continue,
		Stop,
		Report
	}

	/// <summary>
	/// Numbering starts at 1, so a zero answer matches no named member.
	/// </summary>
	public enum ApcScanAnswer
	{
		Clean = 1,
		Infected
	}

	/// <summary>
	/// Values are distinct bits, so a field can hold several at once. For example, Archive |
	/// InArchive is 3, an archive nested inside another archive.
	/// </summary>
	[Flags]
	public enum FileType
	{
		Regular = 4,
		Archive = 1,
		InArchive = 2
	}

	public enum FileAttribute
	{
		Write = 128,
		Read = 256
	}

	public enum Flags
	{
		LastFileNameDefault = 1
	}

	public enum ScanStatus
	{
		Clean,
		Infected,
		Suspicious,
		Error,
		Finished
	}

	/// <summary>
	/// Each warning is its own bit, so one ScanWarning field can report several. For example,
	/// Damaged plus Suspicious gives 5.
	/// </summary>
	public enum ScanWarnings
	{
		Damaged = 1,
		OleDamaged = 2,
		Suspicious = 4,
		ProgressAbort = 8,
		HeaderMalformed = 0x10,
		PotentialArchiveBomb = 0x20,
		RatioExceeded = 0x40,
		MaxExtracted = 0x80
	}

	public enum ErrorCategory
	{
		Io,
		Scan,
		Unpack,
		Generic
	}

	public enum ErrorLevel
	{
		Error,
		Warning,
		Info
	}

	public enum FileOpenMode
	{
		ReadOnly,
		ReadWrite,
		Create
	}

	/// <summary>
	/// ReadWrite is Write (2) plus Read (4), so testing a mode against either bit also matches
	/// ReadWrite.
	/// </summary>
	public enum FileAccessMode
	{
		Existence = 0,
		Write = 2,
		Read = 4,
		ReadWrite = 6
	}

	/// <summary>
	/// Bit values, so flags such as MacrosPresent (4) and OleEncrypted (16) can appear together as
	/// 20.
	/// </summary>
	public enum ScanInfo
	{
		OleFile = 1,
		Template = 2,
		MacrosPresent = 4,
		AllMacrosDeleted = 8,
		OleEncrypted = 0x10,
		ActiveContentPresent = 0x20,
		MailBox = 0x40
	}

	/// <summary>
	/// Only the first member is numbered. The rest count up from 1, so PotentialUnwantedApplication
	/// is 13.
	/// </summary>
	public enum DetectionCategory
	{
		AdvertisingSpy = 1,
		ApplicationOfDubiousOrigin,
		BackdoorControlSoftware,
		Dialer,
		Game,
		HiddenExtension,
		JokeProgram,
		Compression,
		Phishing,
		SecurityViolation,
		Adwertisement,
		PotentialFraudulentSoftware,
		PotentialUnwantedApplication
	}

	public enum ScanReportDetailsTypes
	{
		ContentIFrame,
		AlertUrl,
		Repairable
	}

	public enum ReportContentType
	{
		IFrame
	}

	public enum OnAccessScanAction
	{
		Allow,
		Deny,
		Delete,
		Rename,
		Wipe
	}

	public enum ReloadEvent
	{
		ReinitializeScanner,
		ReleaseScannerForEngineReload,
		SignalReloadDone
	}

	public enum EngineReloadHandling
	{
		Automatic,
		Manual
	}

	public enum ProtectionCloud
	{
		Disabled,
		Enabled
	}

	public enum HeuristicDetectionLevels
	{
		Disable,
		Lazy,
		Normal,
		High
	}

	public enum LoggingLevel
	{
		Debug,
		Info,
		Warning,
		Alert,
		Error
	}

	public enum OnAccessScan
	{
		Disabled,
		Enabled
	}

	public struct OnAccessFileResult
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string Filename;

		public uint Pid;

		public string Sid;

		public ulong SidLen;
	}

	public struct ReportScanDetailsData
	{
		/// <summary>
		/// Both pointers sit at offset 0 and form one pointer-sized slot, so setting either one
		/// overwrites the other.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct ScanDetailsData
		{
			[FieldOffset(0)]
			public IntPtr AlerUrlData;

			[FieldOffset(0)]
			public IntPtr RepairableData;
		}

		public uint Flags;

		public ScanReportDetailsTypes Type;

		public ScanDetailsData Data;
	}

	public struct ReportContentData
	{
		/// <summary>
		/// Explicit layout with a single pointer at offset 0 keeps the same union shape as the
		/// scan-details data.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct ContentData
		{
			[FieldOffset(0)]
			public IntPtr IFrameUrl;
		}

		public uint Flags;

		public ReportContentType Type;

		public FileDetails FileDetails;

		public ContentData Data;
	}

	public struct ReportProgressData
	{
		public uint Flags;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string Message;
	}

	public struct ErrorData
	{
		public FileDetails FileDetails;

		public ErrorCategory Category;

		public ErrorLevel ErrorLevel;

		public int Code;

		public IntPtr Options;
	}

	public struct PreScanData
	{
		public Flags Flags;

		public FileDetails FileDetails;
	}

	public struct OpenArchiveData
	{
		public Flags Flags;

		public FileDetails FileDetails;
	}

	public struct ApcReportData
	{
		public ApcScanAnswer ScanAnswer;

		public MalwareInfo MalwareInfo;

		public uint StoreCache;

		public uint Ttl;
	}

	public struct FileStatusData
	{
		public Flags Flags;

		public ScanStatus ScanAnswer;

		public FileDetails FileDetails;

		public MalwareInfo MalwareInfo;

		public ScanWarnings ScanWarning;

		public ScanInfo ScanInfo;
	}

	public enum EngineModuleType
	{
		EngineModuleAVE,
		EngineModuleVDF
	}

	public struct FileDetails
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string Name;

		public FileType Type;

		public uint Level;
	}

	public struct MalwareInfo
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string Name;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string Type;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string Message;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string AppFlags;

		public uint Removable;

		public ushort Strict;
	}

	public enum ApcMode
	{
		DISABLED,
		CHECK_ONLY,
		FULL
	}

	public enum NotifyCategory
	{
		Repair,
		Office,
		OfficeMacro,
		AlertUrl,
		OfficeMacroAutostart
	}

	/// <summary>
	/// CheckOnly is 1 and ModeFull is 2, the same numbers ApcMode gives CHECK_ONLY and FULL.
	/// </summary>
	public enum ApcScanMode
	{
		CheckOnly = 1,
		ModeFull
	}

	public struct ApcInitData
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string CertificatePath;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string TempDirectory;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string LibraryPath;

		public ApcScanMode ScanMode;

		/// <summary>
		/// SysUInt makes this field pointer-sized, so its width differs between 32-bit and 64-bit
		/// processes.
		/// </summary>
		[MarshalAs(UnmanagedType.SysUInt)]
		public UIntPtr CacheSize;

		public uint EnableDumpCacheFile;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string CacheDumpFilePath;

		public uint BlackoutRetries;

		public uint BlackoutTimeout;

		/// <summary>
		/// Unlike the path fields above, the proxy is marshalled as a single-byte LPStr string.
		/// </summary>
		[MarshalAs(UnmanagedType.LPStr)]
		public string Proxy;
	}

	public struct ScannerUserData
	{
		public bool malwareFound;

		public string malwareName;

		public string malwareType;

		public FileType fileType;
	}

	/// <summary>
	/// Each event carries a different report kind. ScanFile returns a Status, while ScanDirectory
	/// returns nothing, so its results can only arrive through the events.
	/// </summary>
	public interface IScanner
	{
		SavapiOptions Options { get; }

		event EventHandler<FileStatusEventArgs> OnReportFileStatus;

		event EventHandler<ErrorEventArgs> OnReportError;

		event EventHandler<PreScanEventArgs> OnPreScan;

		event EventHandler<OpenArchiveEventArgs> OnArchiveOpen;

		event EventHandler<ReportProgressEventArgs> OnReportProgress;

		event EventHandler<ReportContentEventArgs> OnReportContent;

		event EventHandler<ReportScanDetailsEventArgs> OnReportScanDetails;

		Status ScanFile(string filePath);

		void ScanDirectory(string directoryPath);

		void AbortScan();
	}
}
