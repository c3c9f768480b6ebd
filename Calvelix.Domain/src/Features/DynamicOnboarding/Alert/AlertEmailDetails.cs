/*
 * Record pairing an alert email address with its identifier and status.
 */
using System;
using Calvelix.Domain.Features.DynamicOnboarding.Enums;

namespace Calvelix.Domain.Features.DynamicOnboarding.Alert
{
    public record AlertEmailDetails(Guid Id, string Email, AlertEmailStatus Status);
}
