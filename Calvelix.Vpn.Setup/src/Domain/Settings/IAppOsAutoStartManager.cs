/*
 * Declares OS auto-start control: a getter, an async setter, a fire method and a change event
 * carrying a bool.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings
{
    public interface IAppOsAutoStartManager
    {
        event EventHandler<bool> OnAutoStartChanged;

        void FireAutoStartEvent();

        bool GetAutoStartEnabled();

        Task SetAutoStart();
    }
}
