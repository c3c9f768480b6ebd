namespace Calvelix.Application.Constants;

/// <summary>
/// The update feeds: the released channel, the next one and the next one's CI test feed. They
/// point at this machine.
/// </summary>
public static class UpdaterUrls
{
    public const string Current = "http://localhost:5080/updates/current/";
    public const string Next = "http://localhost:5080/updates/next/";
    public const string NextTest = "http://localhost:5080/updates/next-test/";
}
