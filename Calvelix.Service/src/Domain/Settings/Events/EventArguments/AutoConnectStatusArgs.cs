/*
 * Immutable event arguments saying whether auto-connect is on and whether to connect right away.
 */
using System;

namespace Calvelix.Domain.Settings.Events.EventArguments
{
    public sealed class AutoConnectStatusArgs : EventArgs
    {
        private readonly bool isOn;
        private readonly bool shouldConnectImmediately;

        /// <summary>
        /// When the caller omits the second argument, shouldConnectImmediately is true.
        /// </summary>
        public AutoConnectStatusArgs(bool isOn, bool shouldConnectImmediately = true)
        {
            this.isOn = isOn;
            this.shouldConnectImmediately = shouldConnectImmediately;
        }
        
        public bool IsOn => isOn;
        public bool ShouldConnectImmediately => shouldConnectImmediately;
    }
}
