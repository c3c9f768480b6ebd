/*
 * Declares reading auto-start synchronously and setting it asynchronously, with an event carrying
 * AutoStartStatusEventArgs.
 */
using Calvelix.Domain.Settings.Events.EventArguments;
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings
{
    public interface IAppOsAutoStartManager
    {
        event EventHandler<AutoStartStatusEventArgs> OnAutoStartChanged;
        bool GetAutoStartEnabled();

        Task SetAutoStart();
    }
}
