/*
 * Runs a callback on a SafeHandle's raw handle while holding an added reference, so the handle
 * cannot be freed mid-call. If no reference is added, defaultValue is returned without calling it;
 * finally releases only a reference that was added, even if the callback throws.
 */
using System;
using System.Runtime.InteropServices;

namespace Calvelix.Communication.Internal.Server.NamedPipes
{
    public static class SafeHandleExtensions
    {
        public static T UseHandle<T>(this SafeHandle safeHandle, Func<IntPtr, T> action, T defaultValue)
        {
            var addedRef = false;
            
            try
            {
                safeHandle.DangerousAddRef(ref addedRef);
                
                if(!addedRef)
                {
                    return defaultValue;
                }
                
                var handle = safeHandle.DangerousGetHandle();
                
                return action(handle);
            }
            finally
            {
                if(addedRef)
                {
                    safeHandle.DangerousRelease();
                }
            }
        }
    }
}
