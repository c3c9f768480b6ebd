/*
 * Shows an alternative identity: persona fields, proxy emails and an alternative phone number,
 * with copy, browser-opening and analytics actions, and a completion state that drives a safety
 * state and a title. The constructor and the profile-changed handler pass a profile to SetPersona,
 * which flattens it into string properties through BindProfile. The phone-changed handler stores
 * the new number. Both handlers end in UpdateUI, which raises change notifications and then
 * recomputes the completion state, safety state and title. The visibility properties are computed
 * on each read from Emails, the phone number and the feature flag, so the view learns of their
 * changes only through UpdateUI. The feature flag is loaded when the view attaches.
 */
using Caliburn.Micro;
using Calvelix.AlternativeID.Events;
using TelleRen.Scan.Models;
using Calvelix.Application;
using Calvelix.Application.Formatters;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Controls.CustomComponents;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.AlternativeId;
using Calvelix.Domain.AlternativeId.Models;
using Calvelix.Domain.Application;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Infrastructure.Peripherals;
using Calvelix.ToastNotifications;
using Calvelix.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.AlternativeID.ViewModels
{
    /// <summary>
    /// Reacts to two events: profile replacement and phone number replacement. Both handlers
    /// converge on UpdateUI so every derived property and the title are refreshed together.
    /// </summary>
    public class ProfileDetailsViewModel : AppScreen,
        IHandle<AlternativeIdProfileChanged>,
        IHandle<AlternativeIdPhoneNumberChanged>
    {
        /// <summary>
        /// Taken from the month-day-year option and applied with the invariant culture when the
        /// birth date is formatted in BindProfile.
        /// </summary>
        private readonly string _dateFormat;
        private readonly ICopyToastNotificationService _copyToastNotificationService;
        private readonly AlternativeIdOptions _alternativeIdOptions;
        private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
        private readonly IClipboard _clipboard;
        private string _linkedEmail;
        private string _cityStatePostalCode;
        private string _fullAddress;
        private string _fullName;
        private string _country;
        private string _postalCode;
        private string _state;
        private string _firstName;
        private string _middleName;
        private string _lastName;
        private string _gender;
        private string _dateOfBirth;
        private string _address1;
        private string _address2;
        private string _city;
        /// <summary>
        /// Stays null until a non-null profile has been bound, which is why the email-based
        /// visibility properties guard against null.
        /// </summary>
        private IEnumerable<Email> _emails;
        private AlternativeIdPhoneNumber _alternativePhoneNumber;
        /// <summary>
        /// Set only in OnViewAttachedAsync, so it stays false until the view attaches; until then
        /// the phone number sections stay hidden and the add-to-plan section shows.
        /// </summary>
        private bool _isAltPhoneNumberFeatureAvailable;
        private bool _isPersonaEmpty;
        private bool _isPersonaSummaryVisible;
        private bool _isAltNumberEnabled;
        private AltIdState _altIdCompletionState;
        private SafetyState _safetyState;
        /// <summary>
        /// A single instance that the title helpers mutate in place; UpdateUI raises a change
        /// notification for it after the helpers run.
        /// </summary>
        public StatusTitleModel Title { get; } = new StatusTitleModel();

        /// <summary>
        /// IsAltNumberEnabled and the phone number are assigned before SetPersona because
        /// SetPersona's call to SetCompletionState reads both. With a null profile, SetPersona does
        /// not call UpdateUI, so no title or safety state is computed until a later event or the
        /// view attaching.
        /// </summary>
        public ProfileDetailsViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            TimeFormatOptions timeFormatOptions,
            ICopyToastNotificationService copyToastNotificationService,
            AlternativeIdOptions alternativeIdOptions,
            IFeatureAvailabilityProvider featureAvailabilityProvider,
            IClipboard clipboard,
            AltIdCreatePersonaViewModel altIdCreatePersona,
            AlternativeIdProfile profile,
            AlternativeIdPhoneNumber alternativeIdPhoneNumber,
            bool isAltNumberEnabled) : base(eventAggregator, analyticsController)
        {
            _dateFormat = timeFormatOptions.MonthDayYearDateFormat;
            _copyToastNotificationService = copyToastNotificationService;
            _alternativeIdOptions = alternativeIdOptions;
            _featureAvailabilityProvider = featureAvailabilityProvider;
            _clipboard = clipboard;
            AlternativeIdPhoneNumber = alternativeIdPhoneNumber;
            AltIdCreatePersona = altIdCreatePersona;
            IsAltNumberEnabled = isAltNumberEnabled;
            // The summary is shown when either a persona or a phone number exists; this line uses
            // the arguments directly because IsPersonaEmpty is not set until SetPersona runs.
            IsPersonaSummaryVisible = profile != null || alternativeIdPhoneNumber != null;
            SetPersona(profile);
        }
        /// <summary>
        /// Picks one proxy address: primary emails sort first because true sorts after false and
        /// the order is descending, then unpaused before paused. For example, a primary paused
        /// email beats a non-primary unpaused one. Returns empty when Emails is null or empty, or
        /// when the chosen ProxyEmail is null.
        /// </summary>
        public string AltEmail => Emails?.OrderByDescending(a => a.IsPrimary).ThenBy(a => a.IsPaused).FirstOrDefault()?.ProxyEmail ?? string.Empty;
        public SafetyState SafetyState
        {
            get => _safetyState;
            set => Set(ref _safetyState, value);
        }
        public string LinkedEmail
        {
            get => _linkedEmail;
            set => Set(ref _linkedEmail, value);
        }
        public string FirstName
        {
            get => _firstName;
            set => Set(ref _firstName, value);
        }
        public string MiddleName
        {
            get => _middleName;
            set => Set(ref _middleName, value);
        }
        public string LastName
        {
            get => _lastName;
            set => Set(ref _lastName, value);
        }
        public string Gender
        {
            get => _gender;
            set => Set(ref _gender, value);
        }
        public string DateOfBirth
        {
            get => _dateOfBirth;
            set => Set(ref _dateOfBirth, value);
        }
        public string Address1
        {
            get => _address1;
            set => Set(ref _address1, value);
        }
        public string Address2
        {
            get => _address2;
            set => Set(ref _address2, value);
        }
        public string City
        {
            get => _city;
            set => Set(ref _city, value);
        }
        public string State
        {
            get => _state;
            set => Set(ref _state, value);
        }
        public string PostalCode
        {
            get => _postalCode;
            set => Set(ref _postalCode, value);
        }
        public string Country
        {
            get => _country;
            set => Set(ref _country, value);
        }
        public string FullName
        {
            get => _fullName;
            set => Set(ref _fullName, value);
        }
        public string FullAddress
        {
            get => _fullAddress;
            set => Set(ref _fullAddress, value);
        }
        public string CityStatePostalCode
        {
            get => _cityStatePostalCode;
            set => Set(ref _cityStatePostalCode, value);
        }
        public bool IsPersonaEmpty
        {
            get => _isPersonaEmpty;
            set => Set(ref _isPersonaEmpty, value);
        }
        public bool IsPersonaSummaryVisible
        {
            get => _isPersonaSummaryVisible;
            set => Set(ref _isPersonaSummaryVisible, value);
        }
        public bool IsAltNumberEnabled
        {
            get => _isAltNumberEnabled;
            set => Set(ref _isAltNumberEnabled, value);
        }
        public AltIdState AltIdCompletionState
        {
            get => _altIdCompletionState;
            set => Set(ref _altIdCompletionState, value);
        }
        /// <summary>
        /// Offers creation only while below the configured limit and while every email is active.
        /// With a limit of 3, two active emails give true, three give false, and two with one
        /// inactive give false.
        /// </summary>
        public bool IsEmailCreationVisible => Emails != null && Emails.Count() < _alternativeIdOptions.LimitOfAllowedProxyEmails && Emails.All(a => a.IsActive);
        /// <summary>
        /// False when Emails is null or empty, or when none of the emails are active.
        /// </summary>
        public bool AreProxyEmailsVisible => Emails?.Any(a => a.IsActive) ?? false;
        /// <summary>
        /// Requires at least one email and all of them active; an empty list gives false here even
        /// though All would be true.
        /// </summary>
        public bool IsLinkedEmailVisible => Emails != null && Emails.Any() && Emails.All(a => a.IsActive);
        /// <summary>
        /// True only when Emails is non-null and at least one email is inactive. A null list
        /// compares null with false and yields false, and an empty list yields false because All is
        /// true.
        /// </summary>
        public bool IsVerificationWarningVisible => Emails?.All(a => a.IsActive) == false;
        /// <summary>
        /// The exact inverse of the feature flag, so before the view attaches this is true.
        /// </summary>
        public bool IsPhoneNumberAddToPlanSectionVisible => !IsAltPhoneNumberFeatureAvailable;
        public string PhoneNumber => PhoneNumberFormatter.FormatNumber(AlternativeIdPhoneNumber);
        public AlternativeIdPhoneNumber AlternativeIdPhoneNumber
        {
            get => _alternativePhoneNumber;
            set => Set(ref _alternativePhoneNumber, value);
        }
        public AltIdCreatePersonaViewModel AltIdCreatePersona { get; }
        public IEnumerable<Email> Emails
        {
            get => _emails;
            set => Set(ref _emails, value);
        }
        public bool IsAltPhoneNumberFeatureAvailable
        {
            get => _isAltPhoneNumberFeatureAvailable;
            set => Set(ref _isAltPhoneNumberFeatureAvailable, value);
        }
        /// <summary>
        /// Asks the user to continue setup only when the feature is available and no number is
        /// held; this also feeds the number-warning branches of SetCompletionState.
        /// </summary>
        public bool IsPhoneNumberContinueSetupVisible => IsAltPhoneNumberFeatureAvailable && AlternativeIdPhoneNumber == null;
        /// <summary>
        /// Needs all three conditions: the feature is available, a number exists and the
        /// alternative number is enabled.
        /// </summary>
        public bool IsPhoneNumberVisible => IsAltPhoneNumberFeatureAvailable && AlternativeIdPhoneNumber != null && IsAltNumberEnabled;
        /// <summary>
        /// Declared as object, so the bool is boxed; it is false when no number is held.
        /// </summary>
        public object IsPhoneNumberPaused => AlternativeIdPhoneNumber?.IsPaused ?? false;
        /// <summary>
        /// Visibility is computed from the incoming number and the current IsPersonaEmpty, so a
        /// persona alone keeps the summary shown even when the number is cleared to null. UpdateUI
        /// then recomputes the completion state against the new number.
        /// </summary>
        public Task HandleAsync(AlternativeIdPhoneNumberChanged message, CancellationToken cancellationToken)
        {
            IsPersonaSummaryVisible = !IsPersonaEmpty || message.PhoneNumber != null;
            AlternativeIdPhoneNumber = message.PhoneNumber;
            UpdateUI();
            return Task.CompletedTask;
        }
        /// <summary>
        /// For a non-null profile, UpdateUI runs once inside SetPersona and again at the end of
        /// this handler. The second pass is the one that carries the new IsPersonaSummaryVisible to
        /// the view.
        /// </summary>
        public Task HandleAsync(AlternativeIdProfileChanged message, CancellationToken cancellationToken)
        {
            // SetPersona must run before the visibility check so that IsPersonaEmpty reflects the
            // new profile. When the profile is null, SetPersona leaves the old field values in
            // place, and the summary is hidden unless a phone number exists.
            SetPersona(message.Profile);
            IsPersonaSummaryVisible = !IsPersonaEmpty || AlternativeIdPhoneNumber != null;
            UpdateUI();
            return Task.CompletedTask;
        }
        public async Task OpenBrowserToSetupAltIdPhoneNumber()
        {
            // Publishes the browser request first; the analytics call afterwards is not awaited,
            // so the action completes without waiting for the event to be sent.
            await PublishMessageSilently(new ShowBrowserMessage(LinkType.SetupAltIdPhoneNumber, false, true, false, "", BrowserMessageSource.Undefined));
            AnalyticsController.TriggerButtonClickEvent("altid", "begin_generating_alt_number_in_web").Forget();
        }
        /// <summary>
        /// Builds the clipboard text in blocks: name and birth date, a blank line, then the address
        /// lines and country. Phone and linked email blocks follow, each after a blank line, but
        /// only when they are visible. A null field still adds an empty line because AppendLine
        /// always writes the newline. Trim removes the trailing newline. The clipboard is set
        /// before the toast is shown.
        /// </summary>
        public async Task CopyAll()
        {
            StringBuilder sb = new StringBuilder()
                .AppendLine(FullName)
                .AppendLine(DateOfBirth)
                .AppendLine()
                .AppendLine(FullAddress)
                .AppendLine(CityStatePostalCode)
                .AppendLine(Country);
            if (IsPhoneNumberVisible)
            {
                sb.AppendLine()
                    .AppendLine(PhoneNumber);
            }
            if (IsLinkedEmailVisible)
            {
                sb.AppendLine()
                    .AppendLine(AltEmail);
            }
            _clipboard.SetText(sb.ToString().Trim());
            await DisplayCopiedToClipboardNotification();
            AnalyticsController.TriggerButtonClickEvent("altid", "copy_alt_id").Forget();
        }
        /// <summary>
        /// Unlike CopyAll, the per-field handlers do not touch the clipboard in this class; they
        /// only show the copy toast and send their own analytics label.
        /// </summary>
        public async Task HandleFirstNameCopied()
        {
            await HandleCopyDetailsClicked("copy_alt_persona:first_name");
        }
        public async Task HandleMiddleNameCopied()
        {
            await HandleCopyDetailsClicked("copy_alt_persona:middle_name");
        }
        public async Task HandleLastNameCopied()
        {
            await HandleCopyDetailsClicked("copy_alt_persona:last_name");
        }
        public async Task HandleGenderCopied()
        {
            await HandleCopyDetailsClicked("copy_alt_persona:gender");
        }
        public async Task HandleDateOfBirthCopied()
        {
            await HandleCopyDetailsClicked("copy_alt_persona:date_of_birth");
        }
        public async Task HandleAddress1Copied()
        {
            await HandleCopyDetailsClicked("copy_alt_persona:address_1");
        }
        public async Task HandleAddress2Copied()
        {
            await HandleCopyDetailsClicked("copy_alt_persona:address_2");
        }
        public async Task HandleCityCopied()
        {
            await HandleCopyDetailsClicked("copy_alt_persona:city");
        }
        public async Task HandleStateCopied()
        {
            await HandleCopyDetailsClicked("copy_alt_persona:state");
        }
        public async Task HandlePostalCodeCopied()
        {
            await HandleCopyDetailsClicked("copy_alt_persona:postal_code");
        }
        public async Task HandleCountryCopied()
        {
            await HandleCopyDetailsClicked("copy_alt_persona:country");
        }
        public async Task HandleLinkedEmailCopied()
        {
            await HandleCopyDetailsClicked("copy_linked_email");
        }
        public async Task HandleProxyEmailCopied(Email email)
        {
            // IndexOf uses Email equality. A missing email gives -1, which like index 0 maps to
            // the plain label. Index 1 maps to copy_alt_email_2 and index 2 to copy_alt_email_3.
            int idx = Emails.ToList().IndexOf(email);
            string proxyEmailCopiedAnalyticsLabel = idx < 1 ? "copy_alt_email" : $"copy_alt_email_{idx + 1}";
            await HandleCopyDetailsClicked(proxyEmailCopiedAnalyticsLabel);
        }
        public async Task HandleAltNumberCopied()
        {
            await HandleCopyDetailsClicked("copy_alt_number");
        }
        public async Task HandleVerifyLinkedEmailClicked()
        {
            await OpenBrowserToCreateAlternativeId("linked_email_to_verify");
        }
        public async Task HandleCreateAltEmailClicked()
        {
            // The label numbers the email about to be created. With no emails the label is
            // begin_creating_alt_email_in_web, and with one existing email it is
            // begin_creating_alt_email_2_in_web.
            int index = Emails.Count();
            string createAltEmailClickedAnalyticsLabel = index < 1 ? "begin_creating_alt_email_in_web" : $"begin_creating_alt_email_{index + 1}_in_web";
            await OpenBrowserToCreateAlternativeId(createAltEmailClickedAnalyticsLabel);
        }
        public async Task HandleManageDetailsClicked()
        {
            await OpenBrowserToCreateAlternativeId("begin_managing_alt_id_in_web");
        }
        public async Task OpenBrowserToOrderAltNumber()
        {
            // Unlike the other browser actions, this one uses the order link type, a different
            // second flag and the alternative-number message source.
            await PublishMessageSilently(new ShowBrowserMessage(LinkType.OrderAltNumber, false, false, false, "", BrowserMessageSource.AlternativeNumber));
            AnalyticsController.TriggerButtonClickEvent("altid", "purchase_alt_number_in_web").Forget();
        }
        /// <summary>
        /// The feature check is awaited before UpdateUI so that the completion state and the phone
        /// visibility reflect the real availability when the view first renders.
        /// </summary>
        internal override async Task OnViewAttachedAsync()
        {
            IsAltPhoneNumberFeatureAvailable = await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.AlternativeIdPhoneNumber);
            UpdateUI();
            await base.OnViewAttachedAsync();
        }
        /// <summary>
        /// Shared by the verify, create-email and manage buttons; all three open the same link type
        /// and differ only in the analytics label.
        /// </summary>
        private async Task OpenBrowserToCreateAlternativeId(string analyticsLabel)
        {
            await PublishMessageSilently(new ShowBrowserMessage(LinkType.CreateAlternativeId, false, true, false, "", BrowserMessageSource.Undefined));
            AnalyticsController.TriggerButtonClickEvent("altid", analyticsLabel).Forget();
        }
        /// <summary>
        /// When the alternative number is disabled, phone status is ignored and only the email
        /// warning counts. Otherwise the two warning flags select one of four states. For example,
        /// with an inactive email and the feature available but no number, the state is
        /// PersonaAndNumberHasWarnings. Because IsPhoneNumberContinueSetupVisible is false while
        /// the feature flag is false, number warnings appear only after the view attaches.
        /// </summary>
        private void SetCompletionState()
        {
            if (!IsAltNumberEnabled)
            {
                AltIdCompletionState = IsVerificationWarningVisible ? AltIdState.PersonaHasWarnings : AltIdState.Ready;
            }
            else if (IsVerificationWarningVisible && IsPhoneNumberContinueSetupVisible)
            {
                AltIdCompletionState = AltIdState.PersonaAndNumberHasWarnings;
            }
            else if (IsVerificationWarningVisible && !IsPhoneNumberContinueSetupVisible)
            {
                AltIdCompletionState = AltIdState.PersonaHasWarnings;
            }
            else if (!IsVerificationWarningVisible && IsPhoneNumberContinueSetupVisible)
            {
                AltIdCompletionState = AltIdState.NumberHasWarnings;
            }
            else
            {
                AltIdCompletionState = AltIdState.Ready;
            }
        }
        /// <summary>
        /// Each completion state selects one title helper; a value outside the four known states
        /// throws rather than leaving a stale title.
        /// </summary>
        private void SetTitle(AltIdState altIdState)
        {
            switch (altIdState)
            {
                case AltIdState.Ready:
                    SetReadyToUseTitle();
                    break;
                case AltIdState.PersonaAndNumberHasWarnings:
                    SetFinishSettingUpTitle();
                    break;
                case AltIdState.NumberHasWarnings:
                    SetSetupAltNumberTitle();
                    break;
                case AltIdState.PersonaHasWarnings:
                    SetVerifyEmailTitle();
                    break;
                default:
                    throw new InvalidEnumArgumentException("altIdCompletionState", (int)altIdState, null);
            }
        }
        /// <summary>
        /// Reads AltIdCompletionState, so it must run after SetCompletionState; the safety state
        /// and the title are always derived from the same state value.
        /// </summary>
        private void UpdateProtectionStatus()
        {
            SafetyState = MapSafetyState(AltIdCompletionState);
            SetTitle(AltIdCompletionState);
        }
        /// <summary>
        /// Raises notifications for every bound property, including the computed ones that have no
        /// setter, and then recomputes the state. The state and safety properties notify again
        /// through Set when their value changes, and the title is rewritten in place on the shared
        /// instance.
        /// </summary>
        private void UpdateUI()
        {
            NotifyOfPropertyChange(() => LinkedEmail);
            NotifyOfPropertyChange(() => FirstName);
            NotifyOfPropertyChange(() => MiddleName);
            NotifyOfPropertyChange(() => LastName);
            NotifyOfPropertyChange(() => Gender);
            NotifyOfPropertyChange(() => DateOfBirth);
            NotifyOfPropertyChange(() => Address1);
            NotifyOfPropertyChange(() => Address2);
            NotifyOfPropertyChange(() => City);
            NotifyOfPropertyChange(() => State);
            NotifyOfPropertyChange(() => PostalCode);
            NotifyOfPropertyChange(() => Country);
            NotifyOfPropertyChange(() => FullName);
            NotifyOfPropertyChange(() => FullAddress);
            NotifyOfPropertyChange(() => CityStatePostalCode);
            NotifyOfPropertyChange(() => IsPersonaEmpty);
            NotifyOfPropertyChange(() => IsPersonaSummaryVisible);
            NotifyOfPropertyChange(() => IsAltNumberEnabled);
            NotifyOfPropertyChange(() => AltIdCompletionState);
            NotifyOfPropertyChange(() => Emails);
            NotifyOfPropertyChange(() => AltEmail);
            NotifyOfPropertyChange(() => AreProxyEmailsVisible);
            NotifyOfPropertyChange(() => IsEmailCreationVisible);
            NotifyOfPropertyChange(() => IsLinkedEmailVisible);
            NotifyOfPropertyChange(() => IsVerificationWarningVisible);
            NotifyOfPropertyChange(() => IsPhoneNumberAddToPlanSectionVisible);
            NotifyOfPropertyChange(() => PhoneNumber);
            NotifyOfPropertyChange(() => AlternativeIdPhoneNumber);
            NotifyOfPropertyChange(() => IsAltPhoneNumberFeatureAvailable);
            NotifyOfPropertyChange(() => IsPhoneNumberContinueSetupVisible);
            NotifyOfPropertyChange(() => IsPhoneNumberVisible);
            NotifyOfPropertyChange(() => IsPhoneNumberPaused);
            NotifyOfPropertyChange(() => SafetyState);
            NotifyOfPropertyChange(() => Title);
            NotifyOfPropertyChange(() => AltIdCreatePersona);
            SetCompletionState();
            UpdateProtectionStatus();
        }
        /// <summary>
        /// Expects a non-null profile with non-null Emails, Address and Address.Country; Region may
        /// be null and then leaves State empty. LinkedEmail comes from the first email in list
        /// order, not from the ordering that AltEmail uses.
        /// </summary>
        private void BindProfile(AlternativeIdProfile profile)
        {
            Emails = profile.Emails;
            LinkedEmail = Emails.FirstOrDefault()?.EmailAddress;
            FirstName = profile.FirstName;
            MiddleName = profile.MiddleName;
            LastName = profile.LastName;
            Gender = profile.Gender;
            // Uses the invariant culture so month names and separators do not vary with the user's
            // locale.
            DateOfBirth = profile.BirthDate.ToString(_dateFormat, CultureInfo.InvariantCulture);
            Address1 = profile.Address.AddressOne;
            Address2 = profile.Address.AddressTwo;
            City = profile.Address.City;
            State = profile.Address.Region?.Name;
            PostalCode = profile.Address.Zip;
            Country = profile.Address.Country.Name;
            // The parts are joined with single spaces regardless of content. A null middle name
            // turns "Ann", null, "Lee" into "Ann  Lee", and CityStatePostalCode behaves the same
            // way when the region is null.
            FullName = $"{profile.FirstName} {profile.MiddleName} {profile.LastName}";
            FullAddress = profile.Address.AddressOne + " " + profile.Address.AddressTwo;
            CityStatePostalCode = $"{profile.Address.City} {profile.Address.Region?.Name} {profile.Address.Zip}";
        }
        /// <summary>
        /// Shared by all single-field copy actions; the toast is awaited and the analytics event is
        /// sent afterwards.
        /// </summary>
        private async Task HandleCopyDetailsClicked(string analyticsLabel)
        {
            await DisplayCopiedToClipboardNotification();
            AnalyticsController.TriggerButtonClickEvent("altid", analyticsLabel).Forget();
        }
        private async Task DisplayCopiedToClipboardNotification()
        {
            await _copyToastNotificationService.ShowInAlternativeId();
        }
        /// <summary>
        /// A null profile only sets the empty flag and logs a screen view; the previously bound
        /// fields and Emails are left as they were. For a non-null profile, missing aliases are
        /// filled before binding so the bound Emails already carry them. UpdateUI then calls
        /// SetCompletionState a second time.
        /// </summary>
        private void SetPersona(AlternativeIdProfile profile)
        {
            IsPersonaEmpty = profile == null;
            if (IsPersonaEmpty)
            {
                AnalyticsController.TriggerScreenViewEvent("altid", "begin_alt_id_creation_in_web").Forget();
            }
            else
            {
                // The translated text becomes the default alias for any email whose alias is null
                // or empty.
                var fillInforTranslation = GetTranslation("AltId_General");
                FillMissingAliasForEmails(profile, fillInforTranslation.Text);

                BindProfile(profile);
                SetCompletionState();
                UpdateUI();
            }
        }
        /// <summary>
        /// Passes a single translated piece and null for the second piece, unlike the other title
        /// helpers, which pass two or three pieces.
        /// </summary>
        private void SetFinishSettingUpTitle()
        {
            Title.SetTitle(GetTranslation("AltId_FinishSettingUp"), null);
        }
        private void SetReadyToUseTitle()
        {
            Title.SetTitle(
                GetTranslation("AltId_ProfileDetails_ReadyToUse_Ready"),
                GetTranslation("AltId_ProfileDetails_ReadyToUse_ToUse"));
        }
        private void SetSetupAltNumberTitle()
        {
            Title.SetTitle(
                GetTranslation("AltId_SetUpYourAltNumber_SetUp"),
                GetTranslation("AltId_SetUpYourAltNumber_YourAlt"),
                GetTranslation("AltId_SetUpYourAltNumber_Number"));
        }
        private void SetVerifyEmailTitle()
        {
            Title.SetTitle(
                GetTranslation("AltId_ProfileDetails_VerifyLinkedEmail_Verify"),
                GetTranslation("AltId_ProfileDetails_VerifyLinkedEmail_Your"),
                GetTranslation("AltId_ProfileDetails_VerifyLinkedEmail_LinkedEmail"));
        }
        /// <summary>
        /// Every state except Ready maps to Unsafe. Unknown values throw, as SetTitle does.
        /// </summary>
        private static SafetyState MapSafetyState(AltIdState altIdState)
        {
            return altIdState switch
            {
                AltIdState.Ready => SafetyState.Neutral,
                AltIdState.NumberHasWarnings => SafetyState.Unsafe,
                AltIdState.PersonaHasWarnings => SafetyState.Unsafe,
                AltIdState.PersonaAndNumberHasWarnings => SafetyState.Unsafe,
                _ => throw new InvalidEnumArgumentException(nameof(altIdState), (int)altIdState, altIdState.GetType())
            };
        }
        /// <summary>
        /// Changes the Email objects inside the profile in place, so the defaults are also seen by
        /// any other holder of the same profile; emails that already have an alias are left
        /// unchanged.
        /// </summary>
        private static void FillMissingAliasForEmails(AlternativeIdProfile profile, string alias)
        {
            foreach (Email email in profile.Emails.Where(email => string.IsNullOrEmpty(email.Alias)))
            {
                email.Alias = alias;
            }
        }
        /// <summary>
        /// Its parameters mirror the last three constructor parameters, so a caller supplies only
        /// the profile, the phone number and the alternative-number flag for each instance.
        /// </summary>
        public delegate ProfileDetailsViewModel Factory(
            AlternativeIdProfile profile,
            AlternativeIdPhoneNumber alternativeIdPhoneNumber,
            bool isAltNumberEnabled);
    }
}
