/*
 * Holds a key into the Texts resources together with format arguments and builds the localized
 * message on the first call to ToString. A DomainException can be turned into one by mapping its
 * type to a resource key and adding its inner exception as the last argument. The first result is
 * cached, so a later culture change does not alter what ToString returns.
 */
using System.Globalization;
using System.Linq;
using Calvelix.Application.Resources;
using Calvelix.Domain.Errors;
using Calvelix.Utilities;

namespace Calvelix.Application.Languages;

public class LocalizedString
{
    private string _cachedToString;

    public LocalizedString(string textsPropertyName, params object[] formatArgs)
    {
        // formatArgs must not be null; textsPropertyName is not checked here.
        Guard.NotNull(formatArgs, nameof(formatArgs));

        TextsPropertyName = textsPropertyName;
        FormatArgs = formatArgs;
    }

    public LocalizedString(DomainException dex)
    {
        Guard.NotNull(dex, nameof(dex));
        Guard.NotNull(dex.AdditionalArgs, nameof(dex.AdditionalArgs));

        TextsPropertyName = Map(dex.DomainType);
        // For example, AdditionalArgs [a] with inner exception e become [a, e], so the resource
        // text can show e as {1}.
        FormatArgs = dex.InnerException == null ? dex.AdditionalArgs : dex.AdditionalArgs.Concat(new[] { dex.InnerException }).ToArray();
    }

    public string TextsPropertyName { get; }
    public object[] FormatArgs { get; }

    public override string ToString()
    {
        if (_cachedToString != null)
        {
            return _cachedToString;
        }
        var message = Texts.ResourceManager.GetString(TextsPropertyName, Texts.Culture);
        // When the lookup finds nothing, the key itself is used as the format string. A format
        // item whose index is past the end of FormatArgs makes string.Format throw a
        // FormatException.
        return _cachedToString = string.Format(CultureInfo.InvariantCulture, string.IsNullOrEmpty(message) ? TextsPropertyName : message, FormatArgs);
    }

    /// <summary>
    /// Several types share one key; for example, UserNotFound uses the NoCurrentUser text. Enum
    /// values not listed fall back to their member name, which ToString shows as it is when no
    /// resource has that name.
    /// </summary>
    public static string Map(DomainExceptionTypes dt)
    {
        return dt switch
        {
            DomainExceptionTypes.NotSpecified => "",
            DomainExceptionTypes.ApiException => nameof(Texts.ErrorScreen_ExceptionDetails_ApiException),
            DomainExceptionTypes.NoOptimalLocation => nameof(Texts.ErrorScreen_ExceptionDetails_NoOptimalLocation),
            DomainExceptionTypes.NoCurrentUser => nameof(Texts.ErrorScreen_ExceptionDetails_NoCurrentUser),
            DomainExceptionTypes.ServiceNotRunning => nameof(Texts.ErrorScreen_ExceptionDetails_ServiceNotRunning),
            DomainExceptionTypes.ServiceStartException => nameof(Texts.ErrorScreen_ExceptionDetails_ServiceStartException),
            DomainExceptionTypes.ServiceCommunicationException => nameof(Texts.ErrorScreen_ExceptionDetails_ServiceCommunicationException),
            DomainExceptionTypes.ServiceMethodNonZeroResultWithArg => nameof(Texts.ErrorScreen_ExceptionDetails_ServiceMethodNonZeroResultWithArg),
            DomainExceptionTypes.DnsExceptionWithArg => nameof(Texts.ErrorScreen_ExceptionDetails_DnsExceptionWithArg),
            DomainExceptionTypes.RegistryExceptionWithArg => nameof(Texts.ErrorScreen_ExceptionDetails_RegistryExceptionWithArg),
            DomainExceptionTypes.ConflictingConfigWithArg => nameof(Texts.ErrorScreen_ExceptionDetails_ConflictingConfigWithArg),
            DomainExceptionTypes.ApiTooManyRequests => nameof(Texts.ErrorScreen_ExceptionDetails_ApiTooManyRequests),
            DomainExceptionTypes.NonExistingDomain => nameof(Texts.ErrorScreen_ExceptionDetails_NonExistingDomain),
            DomainExceptionTypes.TwoFactorAuthenticationRequired => nameof(Texts.ErrorScreen_ExceptionDetails_TwoFAIsRequired),
            DomainExceptionTypes.UserNotFound => nameof(Texts.ErrorScreen_ExceptionDetails_NoCurrentUser),
            DomainExceptionTypes.ApiClientConsideredPotentialBrute => nameof(Texts.ErrorScreen_ExceptionDetails_ApiException),
            DomainExceptionTypes.VPNDriversMissing => nameof(Texts.ErrorScreen_ExceptionDetails_NoOptimalLocation),
            _ => dt.ToString()
        };
    }
}
