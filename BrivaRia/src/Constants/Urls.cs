/*
 * Holds constant help-site addresses for contacting support and for failed diagnostics collection.
 */
namespace BrivaRia.Constants;

public static class Urls
{
    public const string ContactSupportUrl = "https://help.example/hc/en-us";
    public const string CollectDiagnosticsFailedUrl = "https://help.example/hc/en-us/articles/360013147119-Collecting-diagnostics-failed";
}
