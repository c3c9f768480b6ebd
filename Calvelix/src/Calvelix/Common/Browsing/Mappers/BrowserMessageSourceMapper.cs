/*
 * Turns each BrowserMessageSource into the text used as the "from" parameter value.
 */
using Calvelix.Common.Browsing.Enums;

namespace Calvelix.Common.Browsing.Mappers;

public static class BrowserMessageSourceMapper
{
    /// <summary>
    /// Any value not listed, including Undefined, maps to "undefined"; in practice
    /// GetSourceParameters never sends Undefined.
    /// </summary>
    public static string MapToString(this BrowserMessageSource source) => source switch
    {
        BrowserMessageSource.AlternativeNumber => "alternative-nr",
        BrowserMessageSource.DedicatedIp => "dedicated-ip",
        BrowserMessageSource.AlternativeId => "alternative-id",
        BrowserMessageSource.Alert => "alert",
        BrowserMessageSource.Antivirus => "antivirus",
        BrowserMessageSource.Search => "search",
        BrowserMessageSource.WebContentBlocker => "web-content-blocker",
        _ => "undefined"
    };
}
