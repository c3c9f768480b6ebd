/*
 * Startup command-line switch strings: two about how the window opens, plus two dash-prefixed
 * flags.
 */
namespace Calvelix.Application.Constants;

public static class StartupArguments
{
    public const string StartWithoutWindow = "/noShow";
    public const string StartWithAntivirusWindow = "/showAV";

    public const string Qa = "-qa";
    public const string TestApi = "--testapi";
}
