/*
 * Immutable record pairing a start-failure reason with the exception that goes with it.
 */
using TelleRen.Core.Contracts.NetProtection.Models;
using System;

namespace TelleRen.Core.Contracts.NetProtection.Events;

public record NetProtectionStartFailed(NetProtectionStartFailureReason Reason, Exception Exception);
