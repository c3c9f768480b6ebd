/*
 * One onboarding step: its number, whether it is done, and the async action that displays it when
 * given a StepNumeration. Complete and Undo are the only ways to change IsCompleted, while StepNo
 * can be reassigned by any caller.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.OverlayOnboarding.Models
{
    public sealed class OnboardingStep
    {
        public OnboardingStep(int stepNo,
                              bool isCompleted,
                              Func<StepNumeration, Task> displayAction)
        {
            StepNo = stepNo;
            IsCompleted = isCompleted;
            DisplayAction = displayAction;
        }

        public int StepNo { get; set; }
        public bool IsCompleted { get; private set; }
        public Func<StepNumeration, Task> DisplayAction { get; }

        public void Complete()
        {
            IsCompleted = true;
        }

        public void Undo()
        {
            IsCompleted = false;
        }
    }
}
