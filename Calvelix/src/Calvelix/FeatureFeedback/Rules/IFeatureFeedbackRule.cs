/*
 * One asynchronous yes/no check on whether a feature feedback prompt should show.
 */
using System.Threading.Tasks;

namespace Calvelix.FeatureFeedback.Rules;

public interface IFeatureFeedbackRule
{
    Task<bool> ShouldShow();
}
