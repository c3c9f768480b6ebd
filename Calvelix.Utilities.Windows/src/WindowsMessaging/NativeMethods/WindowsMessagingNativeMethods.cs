/*
 * Declares the User32 SendMessage import that takes a COPYDATASTRUCT by reference, along with that
 * struct. The struct's string is marshaled as a UTF-16 pointer, and cbData must give the data size
 * in bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Calvelix.Utilities.Windows.WindowsMessaging.NativeMethods
{
    public static class WindowsMessagingNativeMethods
    {
        [DllImportAttribute("User32.dll", SetLastError = true)]
        public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

		public struct COPYDATASTRUCT
		{
			public IntPtr dwData;

			public int cbData;

			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpData;
		}
    }
}
