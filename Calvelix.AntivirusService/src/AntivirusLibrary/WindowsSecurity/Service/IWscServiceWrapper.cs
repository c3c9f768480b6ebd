/*
 * Registers a native callback that fires on service changes and returns a handle through which it
 * is unregistered later.
 */
using System;
using System.Runtime.InteropServices;

namespace Calvelix.AntivirusLibrary.WindowsSecurity.Service
{
    /// <summary>
    /// Stdcall with Unicode strings; the delegate instance must stay referenced while registered,
    /// or the garbage collector may free it while native code still calls it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    public delegate uint WscServiceChangedCallback(IntPtr parameter);

    public interface IWscServiceWrapper
    {
        void RegisterWscCallback(out IntPtr registrationHandle, WscServiceChangedCallback callback);
        void UnregisterWscCallback(IntPtr registrationHandle);
    }
}
