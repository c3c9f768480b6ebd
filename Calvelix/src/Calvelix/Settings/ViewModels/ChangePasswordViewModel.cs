/*
 * Drives the change-password form. ValidateInput checks the three bound password fields locally,
 * and only when that passes does Save send the current and new password to the password manager. A
 * failed result becomes field errors, a DomainException becomes MainError, and a success shows a
 * brief success state before navigating back. IsBusy keeps a second Save from starting while one
 * is in flight. Deactivation empties all three fields and clears the errors.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Settings.PasswordChange;
using Calvelix.Localization;
using Calvelix.Utilities;

namespace Calvelix.Settings.ViewModels;

public class ChangePasswordViewModel(
    IPasswordManager passwordManager,
    IEventAggregator eventAggregator,
    IAnalyticsController analyticsController,
    IAppNavigator appNavigator) : ValidationScreen(eventAggregator, analyticsController), IWithHeader
{
    /// <summary>
    /// Inclusive bounds for the new password length in ValidateInput, also passed as the two format
    /// arguments of the length error text; for example 7 or 513 characters fail, while 8 and 512
    /// pass.
    /// </summary>
    public const int MinPasswordLength = 8;
    public const int MaxPasswordLength = 512;
    private readonly IPasswordManager _passwordManager = passwordManager;
    private readonly IAppNavigator _appNavigator = appNavigator;
    private string? _currentPassword;
    private string? _newPassword;
    private string? _confirmNewPassword;
    private bool _isBusy;
    private bool _isSuccess;

    public string? CurrentPassword
    {
        get => _currentPassword;
        set => Set(ref _currentPassword, value);
    }

    public string? NewPassword
    {
        get => _newPassword;
        set => Set(ref _newPassword, value);
    }

    public string? ConfirmNewPassword
    {
        get => _confirmNewPassword;
        set => Set(ref _confirmNewPassword, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => Set(ref _isBusy, value);
    }

    public bool IsSuccess
    {
        get => _isSuccess;
        set => Set(ref _isSuccess, value);
    }

    /// <summary>
    /// Expression-bodied, so every read builds a new header model with a freshly translated text
    /// instead of returning a cached one.
    /// </summary>
    public NavigationScreenHeaderModel HeaderModel =>
        new() { HeaderText = GetTranslation(AccountTexts.ChangePasswordScreen_ScreenHeaderText) };

    public async Task Save()
    {
        // A call made while an earlier change is still awaiting the password manager returns at
        // once, so only one request runs at a time.
        if (IsBusy)
        {
            return;
        }

        // ValidateInput has already recorded the field errors, so a failed check only needs to
        // stop here.
        if (!ValidateInput())
        {
            return;
        }

        IsBusy = true;
        try
        {
            ClearErrors();
            IsSuccess = false;

            // The null-forgiving operators rely on ValidateInput, which returns false when either
            // field is null or empty.
            PasswordChangeResult passwordChangeResult = await _passwordManager.ChangePassword(
                CurrentPassword!,
                NewPassword!);
            if (passwordChangeResult.IsSuccess)
            {
                IsSuccess = true;
                // Keeps the success state visible for one second before the screen is left.
                await Task.Delay(1000); // Smoother success
                await _appNavigator.GoToPreviousScreen();
            }
            else
            {
                // Server-side failures become field errors so they appear next to the inputs; the
                // requirements failure marks both new-password fields because they hold the same
                // value.
                switch (passwordChangeResult.Reason)
                {
                    case PasswordChangeFailedReason.CurrentPasswordIncorrect:
                        AddError(
                            nameof(CurrentPassword),
                            Application.Resources.Texts.ChangePasswordScreen_Validate_WrongCurrentPassword);
                        break;

                    case PasswordChangeFailedReason.NewPasswordDoesNotMeetRequirements:
                        AddError(
                            nameof(NewPassword),
                            Application.Resources.Texts.ChangePasswordScreen_Validate_NewPasswordDoesNotMetRequirements);
                        AddError(
                            nameof(ConfirmNewPassword),
                            Application.Resources.Texts.ChangePasswordScreen_Validate_NewPasswordDoesNotMetRequirements);
                        break;
                    // A failure with no reason, or with a reason not listed here, returns without
                    // showing any error; the finally block still resets IsBusy and IsSuccess.
                    case PasswordChangeFailedReason.None:
                    default:
                        return;
                }
            }
        }
        catch (DomainException e)
        {
            // Only DomainException is caught, and it is shown through MainError rather than on a
            // field; any other exception reaches the caller after the finally block runs.
            MainError = new LocalizedString(AccountTexts.ChangePasswordScreen_Error_CouldntChangePassword, e).ToString();
        }
        finally
        {
            // Runs on every exit path, including the early return for an unknown reason, so the
            // form is never left busy; IsSuccess is also cleared after a successful change, once
            // the navigation back has completed.
            IsBusy = false;
            IsSuccess = false;
        }
    }

    internal override Task ActivateAsync()
    {
        AnalyticsController.TriggerScreenViewEvent("SettingsChangePassword").Forget();
        return Task.CompletedTask;
    }

    internal override Task DeactivateAsync(bool close)
    {
        // The chained assignment sets all three fields to empty strings, not null, so the view
        // model no longer holds the entered passwords after deactivation.
        CurrentPassword = NewPassword = ConfirmNewPassword = string.Empty;
        ClearErrors();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Validates in two stages. First each empty field gets its own required error plus the shared
    /// all-fields message, and any such error ends the check. Only then are the length, same-as-old
    /// and match rules tried, in that order, with at most one of them applied. For example, new
    /// "abc" with confirm "abcd" gets only the length error, not the mismatch.
    /// </summary>
    private bool ValidateInput()
    {
        ClearErrors();

        if (string.IsNullOrEmpty(CurrentPassword))
        {
            AddError(
                nameof(CurrentPassword),
                Application.Resources.Texts.ChangePasswordScreen_Validate_CurrentPasswordRequired,
                Application.Resources.Texts.ChangePasswordScreen_Validate_AllFieldsAreRequired);
        }

        if (string.IsNullOrEmpty(NewPassword))
        {
            AddError(
                nameof(NewPassword),
                Application.Resources.Texts.ChangePasswordScreen_Validate_NewPasswordRequired,
                Application.Resources.Texts.ChangePasswordScreen_Validate_AllFieldsAreRequired);
        }

        if (string.IsNullOrEmpty(ConfirmNewPassword))
        {
            AddError(
                nameof(ConfirmNewPassword),
                Application.Resources.Texts.ChangePasswordScreen_Validate_ConfirmNewPasswordRequired,
                Application.Resources.Texts.ChangePasswordScreen_Validate_AllFieldsAreRequired);
        }

        if (HasErrors)
        {
            return false;
        }

        // NewPassword is non-empty at this point, so the null-conditional never yields null; a
        // length of 600 matches the "> MaxPasswordLength" arm.
        if (NewPassword?.Length is < MinPasswordLength or > MaxPasswordLength)
        {
            AddError(
                nameof(NewPassword),
                string.Format(
                    CultureInfo.InvariantCulture,
                    Application.Resources.Texts.ChangePasswordScreen_Validate_NewPasswordLength,
                    MinPasswordLength,
                    MaxPasswordLength));
        }
        else if (NewPassword == CurrentPassword)
        {
            // String == is an ordinal, case-sensitive comparison, so a new password that differs
            // from the current one only in letter case passes this rule.
            AddError(
                nameof(NewPassword),
                Application.Resources.Texts.ChangePasswordScreen_Validate_NewCannotBeTheSameAsOld);
        }
        else if (NewPassword != ConfirmNewPassword)
        {
            // A mismatch is marked on both fields, so the error shows beside each input.
            AddError(
                nameof(NewPassword),
                Application.Resources.Texts.ChangePasswordScreen_Validate_NewAndConfirmDoNotMatch);
            AddError(
                nameof(ConfirmNewPassword),
                Application.Resources.Texts.ChangePasswordScreen_Validate_NewAndConfirmDoNotMatch);
        }

        return !HasErrors;
    }
}
