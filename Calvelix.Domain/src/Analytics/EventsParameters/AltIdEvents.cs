/*
 * Holds the action and label strings for alternative-ID analytics events. Unlike the nameof-based
 * constants elsewhere, these are literal lowercase snake_case strings, so renaming a constant
 * leaves the recorded value unchanged. The persona copy labels share a copy_alt_persona: prefix,
 * with the field name after the colon.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class AltIdEvents
{
    public static class Actions
    {
        public const string AltId = "altid";
    }

    public static class Labels
    {
        public const string BeginAltIdCreationInWeb = "begin_alt_id_creation_in_web";
        public const string BeginAltIdCreationOrPurchaseAltNumberInWeb = "begin_alt_id_creation_or_purchase_alt_number_in_web";
        public const string PurchaseAltNumberInWeb = "purchase_alt_number_in_web";
        public const string BeginGeneratingAltNumberInWeb = "begin_generating_alt_number_in_web";
        public const string CopyAltNumber = "copy_alt_number";
        /// <summary>
        /// Differs from Actions.AltId, whose value is altid with no underscore, so the two are not
        /// interchangeable.
        /// </summary>
        public const string AltId = "alt_id";
        public const string CopyAltPersonaFirstName = "copy_alt_persona:first_name";
        public const string CopyAltPersonaMiddleName = "copy_alt_persona:middle_name";
        public const string CopyAltPersonaLastName = "copy_alt_persona:last_name";
        public const string CopyAltPersonaGender = "copy_alt_persona:gender";
        public const string CopyAltPersonaDateOfBirth = "copy_alt_persona:date_of_birth";
        public const string CopyAltPersonaAddress1 = "copy_alt_persona:address_1";
        public const string CopyAltPersonaAddress2 = "copy_alt_persona:address_2";
        public const string CopyAltPersonaCity = "copy_alt_persona:city";
        public const string CopyAltPersonaState = "copy_alt_persona:state";
        public const string CopyAltPersonaPostalCode = "copy_alt_persona:postal_code";
        public const string CopyAltPersonaCountry = "copy_alt_persona:country";
        public const string CopyAltId = "copy_alt_id";
        public const string CopyLinkedEmail = "copy_linked_email";
        public const string CopyAltEmail = "copy_alt_email";
        /// <summary>
        /// Composite-format template: string.Format(CopyAltEmailOther, 2) gives copy_alt_email_2,
        /// while the unformatted constant keeps the literal {0} in the label.
        /// </summary>
        public const string CopyAltEmailOther = "copy_alt_email_{0}";
        public const string VerifyLinkedEmail = "linked_email_to_verify";
        public const string ManageDetails = "begin_managing_alt_id_in_web";
        public const string CreateAltEmail = "begin_creating_alt_email_in_web";
        /// <summary>
        /// Template like CopyAltEmailOther: formatting it with 2 gives
        /// begin_creating_alt_email_2_in_web.
        /// </summary>
        public const string CreateAltEmailOther = "begin_creating_alt_email_{0}_in_web";
    }
}
