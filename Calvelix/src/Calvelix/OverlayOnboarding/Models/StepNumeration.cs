/*
 * Value pair handed to a step's display action: the step's number and the total step count.
 */
namespace Calvelix.OverlayOnboarding.Models
{
    public struct StepNumeration
    {
        public StepNumeration(int stepNo, int totalSteps)
        {
            StepNo = stepNo;
            TotalSteps = totalSteps;
        }

        public int StepNo { get; }
        public int TotalSteps { get; }
    }
}
