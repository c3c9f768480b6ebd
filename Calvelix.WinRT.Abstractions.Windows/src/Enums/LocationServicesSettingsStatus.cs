/*
 * Lists the four states a location services access request can report.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.WinRT.Abstractions.WindowsSettings.Enums
{
    [SuppressMessage("ReSharper", "MissingEnumMemberXmlDoc")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum LocationServicesSettingsStatus
    {
        /// <summary>
        /// As the first member, Unspecified is the default value of any uninitialised field of this
        /// type.
        /// </summary>
        Unspecified,
        Enabled,
        Disabled,
        NotAvailable
    }
}
