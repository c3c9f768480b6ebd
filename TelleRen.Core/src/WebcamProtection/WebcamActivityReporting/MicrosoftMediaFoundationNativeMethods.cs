using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;

namespace TelleRen.Core.WebcamProtection.WebcamActivityReporting
{
	public static partial class MicrosoftMediaFoundationNativeMethods
	{
		[GeneratedComInterface]
		[Guid("d0cef145-b3f4-4340-a2e5-7a5080ca05cb")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public partial interface IMFSensorActivityMonitor
		{
			/// <summary>
			/// Rozpocznij monitorowanie kamerki wykryj aktywnosc z kamerki
			/// </summary>
			[PreserveSig]
			int Start();

			/// <summary>
			/// Zatrzymanie monitorowania kamerki
			/// </summary>
			[PreserveSig]
			int Stop();
		}

		[GeneratedComInterface]
		[Guid("683f7a5e-4a19-43cd-b1a9-dbf4ab3f7777")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public partial interface IMFSensorActivitiesReport
		{
			/// <summary>
			/// Called gets the number of activity records in the report
			/// </summary>
			[PreserveSig]
			int GetCount(out uint pcCount);

			/// <summary>
			/// Called gets the activity report associated with a specific device. The device is specified by its index
			/// </summary>
			[PreserveSig]
			int GetActivityReport(uint index, out IMFSensorActivityReport sensorActivityReport);

			/// <summary>
			/// The GetActivityReportByDeviceName method gets the sensor's activity report associated with a specific device. The device is specified by its symbolic name.
			/// </summary>
			[PreserveSig]
			int GetActivityReportByDeviceName(
				[MarshalAs(UnmanagedType.LPWStr)] string symbolicName,
				out IMFSensorActivityReport sensorActivityReport
			);
		}

		[GeneratedComInterface]
		[Guid("de5072ee-dbe3-46dc-8a87-b6f631194751")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public partial interface IMFSensorActivitiesReportCallback
		{
			/// <summary>
			/// Called gets the activity report for an activity monitor
			/// </summary>
			[PreserveSig]
			int OnActivitiesReport(IMFSensorActivitiesReport sensorActivitiesReport);
		}

    [GeneratedComInterface]
		[Guid("3e8c4be1-a8c2-4528-90de-2851bde5fead")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public partial interface IMFSensorActivityReport
		{
			/// <summary>
			/// The GetFriendlyName method gets the friendly name of the device
			/// </summary>
			[PreserveSig]
			int GetFriendlyName(
				[MarshalAs(UnmanagedType.LPWStr)] string friendlyName,
				uint cchFriendlyName,
				out uint pcchWritten
			);

			/// <summary>
			/// The GetSymbolicLink method gets the symbolic link of the device. For Win32 devices, this is the symbolic name of the device
			/// </summary>
			[PreserveSig]
			int GetSymbolicLink(
				[MarshalAs(UnmanagedType.LPWStr)] string symbolicLink,
				uint cchSymbolicLink,
				out uint pcchWritten
			);

			/// <summary>
			/// The GetProcessCount method gets the number of processes using the device
			/// </summary>
			[PreserveSig]
			int GetProcessCount(out uint pcCount);

			/// <summary>
			/// The GetProcessActivity method gets the process activity report by index
			/// </summary>
			[PreserveSig]
			int GetProcessActivity(uint Index, out IMFSensorProcessActivity ppProcessActivity);
		}

		/// <summary>
		/// Keeps the name the native header gives this enum; 0 means the process controls the
		/// device and 1 means it shares it.
		/// </summary>
		public enum __MIDL___MIDL_itf_mfidl_0000_0110_0003
		{
			MFSensorDeviceMode_Controller = 0,
			MFSensorDeviceMode_Shared = 1,
		};

		[GeneratedComInterface]
		[Guid("39dc7f4a-b141-4719-813c-a7f46162a2b8")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public partial interface IMFSensorProcessActivity
		{
			/// <summary>
			/// Gets the process id and optional thread id
			/// </summary>
			[PreserveSig]
			int GetProcessId(out uint pPid);

			/// <summary>
			/// The GetStreamingState method gets a value indicating whether the process is actively streaming from the device
			/// </summary>
			[PreserveSig]
			int GetStreamingState(
				[MarshalAs(UnmanagedType.Bool)] out bool pfStreaming
			);

			/// <summary>
			/// The GetStreamingMode method gets the streaming mode used by the process. The mode is only valid while streaming
			/// </summary>
			[PreserveSig]
			int GetStreamingMode(
				out __MIDL___MIDL_itf_mfidl_0000_0110_0003 pMode
			);

			/// <summary>
			/// The report time comes back as a 64-bit FILETIME value.
			/// </summary>
			[PreserveSig]
			int GetReportTime(out long pft);
		}

		/// <summary>
		/// Media Foundation must be started before a sensor monitor is created, and every
		/// successful MFStartup needs a matching MFShutdown.
		/// </summary>
		[DllImport("mfplat")]
		public static extern int MFStartup(uint version, uint dwFlags);

		[DllImport("mfplat")]
		public static extern int MFShutdown();

		/// <summary>
		/// The callback passed here receives each activities report; the monitor returned in
		/// ppActivityMonitor does nothing until its Start is called, and a nonzero result means no
		/// monitor was created.
		/// </summary>
		[LibraryImport(
			"mfsensorgroup.dll",
			SetLastError = true,
			StringMarshalling = StringMarshalling.Utf16
		)]
		public static partial int MFCreateSensorActivityMonitor(
			IMFSensorActivitiesReportCallback pCallback,
			out IMFSensorActivityMonitor ppActivityMonitor
	);
	}
}
