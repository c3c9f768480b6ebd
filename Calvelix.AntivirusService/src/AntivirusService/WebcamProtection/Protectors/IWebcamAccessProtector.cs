/*
 * Contract for webcam access control: start or stop it, check its connection, and grant or revoke
 * app access by path. State changes, failures and access requests are reported through Action
 * events rather than EventHandler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Calvelix.AntivirusService.WebcamProtection.Protectors.Models;

namespace Calvelix.AntivirusService.WebcamProtection.Protectors
{
    public interface IWebcamAccessProtector
    {
        event Action<StateChange> StateChanged;
        event Action<StateChangeFail> StateChangeFailed;
        event Action<AccessRequest> AccessRequested;
        event Action<AccessRequest> AccessRequestApproved;
        event Action AccessRequestCancelled;

        bool IsOn { get; }

        Task Start();
        Task Stop();

        Task<bool> IsConnectionAvailable();

        void SetAccess(string appPath, bool hasAccess);
        void RemoveAccessForApps(IEnumerable<string> appPaths);
        void KeepAccessForApps(IEnumerable<string> appPaths);
    }
}
