/*
 * Listens for native suspend and resume notifications and republishes them as PowerStateChanged
 * events. The constructor registers OnPowerEvent as a native callback through the wrapper, keeps
 * the delegate alive with a GCHandle and stores the registration handle. Each callback maps the
 * numeric event type to a PowerState and publishes it on the event aggregator. Dispose unregisters
 * the callback and releases the handle, and it also rolls back a failed registration.
 */
using System;
using System.Runtime.InteropServices;
using Caliburn.Micro;
using Calvelix.Common.PowerProfile.Events;
using Calvelix.Common.PowerProfile.Models;
using Calvelix.Infrastructure.HostingEnvironment.PowerProfile.NativeMethods;
using Calvelix.Utilities;
using NLog;

namespace Calvelix.Common.PowerProfile.Observers
{
    public class PowerEventObserver : IDisposable
    {
        private const int PBT_APMSUSPEND = 4;
        private const int PBT_APMRESUMESUSPEND = 7;
        private const int PBT_APMRESUMEAUTOMATIC = 18;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IEventAggregator _eventAggregator;
        private readonly IPowerManagementNativeMethodsWrapper _powerManagementNativeMethodsWrapper;

        private GCHandle _gcHandleForPowerEvent;
        /// <summary>
        /// Zero means not registered, and both SubscribeToPowerEvents and Dispose test against it.
        /// </summary>
        private nint _registrationHandle = IntPtr.Zero;

        public PowerEventObserver(IEventAggregator eventAggregator, IPowerManagementNativeMethodsWrapper powerManagementNativeMethodsWrapper)
        {
            _eventAggregator = eventAggregator;
            _powerManagementNativeMethodsWrapper = powerManagementNativeMethodsWrapper;
            SubscribeToPowerEvents();
        }

        [DllImport("powrprof.dll")]
        private static extern uint PowerUnregisterSuspendResumeNotification(nint registrationHandle);

        public void Dispose()
        {
            // Unregisters the native callback, then clears the stored handle and frees the delegate pin.
            if (_registrationHandle != IntPtr.Zero) PowerUnregisterSuspendResumeNotification(_registrationHandle);
            _registrationHandle = IntPtr.Zero;
            if (_gcHandleForPowerEvent.IsAllocated) _gcHandleForPowerEvent.Free();
        }

        private void SubscribeToPowerEvents()
        {
            // Prevents a second registration from overwriting a live handle.
            if (_registrationHandle != IntPtr.Zero)
            {
                Logger.Error("Already subscribed to power events");
                return;
            }

            var subscribeParameters = GetSubscribeParameters();

            // Native code holds a pointer to the callback delegate, so this handle keeps the
            // delegate from being garbage-collected for as long as the registration lives.
            _gcHandleForPowerEvent = GCHandle.Alloc(subscribeParameters.Callback);
            var result = _powerManagementNativeMethodsWrapper.RegisterPowerSuspendResumeNotification(ref subscribeParameters, ref _registrationHandle);

            // A nonzero result is treated as failure, and Dispose then clears the registration
            // handle and frees the GCHandle so nothing stays held.
            if (result != 0)
            {
                Logger.Error("Error subscribing to power events");
                Dispose();
                return;
            }

            Logger.Info("Subscribed to power events");
        }

        private void OnPowerEvent(nint context, int type, nint setting)
        {
            var state = MapPowerTypeToPowerState(type);
            // Event types other than the three matched ones are ignored without logging.
            if (state == null) return;

            Logger.Info($"Power change event occured: {state.Value}");
            // The publish task is not awaited, so the native callback returns without waiting for
            // subscribers.
            _eventAggregator.PublishOnCurrentThreadAsync(new PowerStateChanged { State = state.Value }).Forget();
        }

        private PowerManagementNativeMethods.DeviceNotifySubscribeParameters GetSubscribeParameters() =>
            new()
            {
                Callback = OnPowerEvent,
                Context = IntPtr.Zero,
            };

        private static PowerState? MapPowerTypeToPowerState(int type) =>
            type switch
            {
                PBT_APMRESUMESUSPEND => PowerState.ResumeSuspend,
                PBT_APMSUSPEND => PowerState.Suspend,
                PBT_APMRESUMEAUTOMATIC => PowerState.ResumeAutomatic,
                _ => null
            };
    }
}
