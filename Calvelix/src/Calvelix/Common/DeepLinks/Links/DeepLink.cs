/*
 * A keyed deep link that checks its requirements in order before running its action. The first
 * unsatisfied requirement runs its own fallback and ends the call, so later requirements are not
 * checked and the action does not run.
 */
using Calvelix.Common.DeepLinks.Requirements;

namespace Calvelix.Common.DeepLinks.Links;

public class DeepLink : IDeepLink
{
    private readonly IEnumerable<IDeepLinkRequirement> _requirements;
    private readonly IDeepLinkAction _action;

    public DeepLink(string key, IDeepLinkAction action, IEnumerable<IDeepLinkRequirement> requirements)
    {
        _action = action;
        _requirements = requirements;
        Key = key;
    }
    
    public string Key { get; }
    
    public async Task Execute()
    {
        foreach (var deepLinkRequirement in _requirements)
        {
            if (!await deepLinkRequirement.IsSatisfied())
            {
                await deepLinkRequirement.FallbackAction();
                return;
            }
        }
        await _action.Execute();
    }
}
