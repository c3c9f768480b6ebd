/*
 * Products or features a browser message can come from; Undefined is the zero default.
 */
namespace Calvelix.Common.Browsing.Enums;

public enum BrowserMessageSource
{
    Undefined,
    AlternativeNumber,
    DedicatedIp,
    AlternativeId,
    Alert,
    Antivirus,
    Search,
    WebContentBlocker
}
