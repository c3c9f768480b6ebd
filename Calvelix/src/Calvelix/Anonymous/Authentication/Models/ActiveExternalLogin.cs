namespace Calvelix.Anonymous.Authentication.Models;

/// <summary>
/// The one external login in progress: making another login active cancels the previous one.
/// </summary>
public class ActiveExternalLogin
{
    private ExternalLogin _active;

    public async Task ResetActive(ExternalLogin externalLogin)
    {
        var previous = _active;
        _active = externalLogin;
        if (previous != null && previous != externalLogin)
        {
            await previous.Cancel();
        }
    }

    public async Task CancelActive()
    {
        var active = _active;
        _active = null;
        if (active != null)
        {
            await active.Cancel();
        }
    }
}
