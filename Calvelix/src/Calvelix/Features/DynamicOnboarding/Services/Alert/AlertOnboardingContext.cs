/*
 * Bundles a new email, its id and code with the existing alert email details.
 */
using System;
using System.Collections.Generic;
using Calvelix.Domain.Features.DynamicOnboarding.Alert;

namespace Calvelix.Features.DynamicOnboarding.Services.Alert;

/// <summary>
/// Record equality compares ExistingEmails by list reference, not by the items it holds.
/// </summary>
public record AlertOnboardingContext(
    string NewEmail,
    Guid NewEmailId,
    string Code,
    List<AlertEmailDetails> ExistingEmails);
