/*
 * Immutable event arguments carrying an auto-connect on/off flag and a connect-immediately flag.
 * The connect-immediately flag defaults to true when the constructor omits it.
 */
using System;

namespace Calvelix.Domain.Settings.Events.EventArguments
{
    public sealed class AutoConnectStatusArgs : EventArgs
    {
        private readonly bool isOn;
        private readonly bool shouldConnectImmediately;

        public AutoConnectStatusArgs(bool isOn, bool shouldConnectImmediately = true)
        {
            this.isOn = isOn;
            this.shouldConnectImmediately = shouldConnectImmediately;
        }

        public bool IsOn => isOn;
        public bool ShouldConnectImmediately => shouldConnectImmediately;
    }
}
