/*
 * Turns a native scan-callback event into .NET event data: it copies the unmanaged scan structure
 * into ApcScanData, and handlers may set ApcScanResult.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace Dalrotia.SavapiNET
{
	public class ApcScanEventArgs : EventArgs
	{
		private ApcScanData _data;
		private ApcScanResult _result;

		public ApcScanData ApcScanData
		{
			get { return _data; }
			private set { _data = value; }
		}

		public ApcScanResult ApcScanResult
		{
			get { return _result; }
			set { _result = value; }
		}

		internal ApcScanEventArgs(ApcEventArgs apcArgs)
		{
			// Only scan callbacks carry a scan-data pointer, so any other event type is rejected
			// before the copy.
			if(apcArgs.EventType != ApcEventType.ApcEventScanCallback)
			{
				throw new ArgumentException();
			}
			ApcScanData = (ApcScanData)Marshal.PtrToStructure(apcArgs.ApcEventData.ApcScanEvent, typeof(ApcScanData));
		}
	}
 

}

#pragma warning restore
