/*
 * Callers report failed logins or deactivate protection, then read Status or handle
 * ProtectionStatusChange for the new status.
 */
using System;
using Calvelix.Anonymous.Authentication.Events;

namespace Calvelix.Anonymous.Authentication.Services;

public interface ILoginBruteForceProtectionService
{
    ProtectionStatus Status { get; }

    event EventHandler<ProtectionStatus> ProtectionStatusChange;

    void ActivateBruteForceProtectionOnFailLogin();

    void DeactivateBruteForceProtection();
}
