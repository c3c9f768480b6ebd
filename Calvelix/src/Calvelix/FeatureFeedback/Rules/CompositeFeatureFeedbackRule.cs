using System.Threading.Tasks;

namespace Calvelix.FeatureFeedback.Rules;

/// <summary>
/// Shows the prompt only when every one of its rules would show it.
/// </summary>
public class CompositeFeatureFeedbackRule : IFeatureFeedbackRule
{
    private readonly IFeatureFeedbackRule[] _rules;

    public CompositeFeatureFeedbackRule(params IFeatureFeedbackRule[] rules)
    {
        _rules = rules;
    }

    public async Task<bool> ShouldShow()
    {
        foreach (var rule in _rules)
        {
            if (!await rule.ShouldShow())
            {
                return false;
            }
        }

        return true;
    }
}
