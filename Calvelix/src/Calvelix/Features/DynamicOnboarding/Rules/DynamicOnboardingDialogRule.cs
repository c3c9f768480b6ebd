/*
 * Suppresses dialogs during onboarding. While the state manager reports onboarding as active, a
 * screen passes only if its exact runtime type was listed in the options. A dialog model passes
 * only if its context is an OnboardingDialogContext. Otherwise everything passes.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Rules;
using Calvelix.Dialogs.Options;
using Calvelix.Features.DynamicOnboarding.Managers;
using Calvelix.Features.DynamicOnboarding.Models;

namespace Calvelix.Features.DynamicOnboarding.Rules;

public class DynamicOnboardingDialogRule : IDialogNotifierRule
{
    private readonly HashSet<Type> _allowedDialogs;
    private readonly IDynamicOnboardingStateManager _dynamicOnboardingStateManager;

    public DynamicOnboardingDialogRule(
        IDynamicOnboardingStateManager dynamicOnboardingStateManager,
        DynamicOnboardingDialogRuleOptions options)
    {
        _dynamicOnboardingStateManager = dynamicOnboardingStateManager;
        // This is an exact-type set, so a subclass of an allowed screen is still blocked.
        _allowedDialogs = new HashSet<Type>(options.AllowedDialogs);
    }

    public bool ShouldShow(Screen screen)
    {
        return !IsOnboardingActive() || _allowedDialogs.Contains(screen.GetType());
    }

    public bool ShouldShow(DialogModel dialogModel)
    {
        return !IsOnboardingActive() || dialogModel.DialogContext is OnboardingDialogContext;
    }

    private bool IsOnboardingActive()
    {
        return _dynamicOnboardingStateManager.IsOnboardingActive;
    }
}
