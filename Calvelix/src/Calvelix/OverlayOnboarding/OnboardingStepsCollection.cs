/*
 * Keeps an ordered list of onboarding steps with 1-based step numbers and runs each step's display
 * action at most once until it is marked incomplete again. AddStep numbers a new step after the
 * current last one, and RemoveStep shifts later numbers down so the numbers stay contiguous and
 * unique. The public run, complete and query methods all look steps up by number, or by completion
 * state in list order, through the private lookup helpers. Running a step awaits its display
 * action, passing its position and the total count, and marks the step complete only after that
 * action finishes.
 */
using Calvelix.OverlayOnboarding.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Utilities;

namespace Calvelix.OverlayOnboarding
{
    public class OnboardingStepsCollection : IEnumerable<OnboardingStep>
    {
        private readonly ICollection<OnboardingStep> _onboardingSteps;

        public OnboardingStepsCollection()
        {
            _onboardingSteps = new List<OnboardingStep>();
        }

        public IEnumerator<OnboardingStep> GetEnumerator()
        {
            return _onboardingSteps.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// New steps start incomplete and take Count + 1, so with three steps the next one becomes
        /// step 4.
        /// </summary>
        public void AddStep(Func<StepNumeration, Task> displayAction)
        {
            _onboardingSteps.Add(new OnboardingStep(_onboardingSteps.Count + 1, false, displayAction));
        }

        public void RemoveStep(int stepNo)
        {
            var stepToRemove = GetStep(stepNo);
            if (stepToRemove == null)
                return;

            if (!_onboardingSteps.Remove(stepToRemove))
                return;

            // Renumbers the steps after the removed one so the numbering has no gap: removing step
            // 2 of 1, 2, 3 turns step 3 into step 2. Without this, the next AddStep could reuse an
            // existing number and SingleOrDefault in GetStep would then throw.
            _onboardingSteps.ForEach(s => s.StepNo = s.StepNo > stepNo ? s.StepNo - 1 : s.StepNo);
        }

        public Task RunStep(int number)
        {
            return RunStep(GetStep(number));
        }

        public Task RunFirstIncompleteStep()
        {
            return RunStep(GetFirstIncompleteStep());
        }

        public void CompleteAllSteps()
        {
            _onboardingSteps.ForEach(s => s.Complete());
        }

        public void CompleteStep(int stepNo)
        {
            GetStep(stepNo)?.Complete();
        }

        public bool WasStepCompleted(int stepNo)
        {
            return GetStep(stepNo)?.IsCompleted ?? false;
        }

        /// <summary>
        /// With no steps this returns false, while AreAllStepsCompleted returns true for an empty
        /// collection.
        /// </summary>
        public bool WasAnyStepsCompleted()
        {
            return _onboardingSteps.Any(s => s.IsCompleted);
        }

        public bool AreAllStepsCompleted()
        {
            return _onboardingSteps.All(s => s.IsCompleted);
        }

        /// <summary>
        /// Returns 0 when no step is completed, which no real step uses because numbering starts at
        /// 1.
        /// </summary>
        public int GetLastCompletedStepNo()
        {
            return GetLastCompletedStep()?.StepNo ?? 0;
        }

        public void MarkAllStepsNotCompleted()
        {
            _onboardingSteps.ForEach(s => s.Undo());
        }

        private OnboardingStep GetStep(int stepNo)
        {
            return _onboardingSteps.SingleOrDefault(q => q.StepNo == stepNo);
        }

        private OnboardingStep GetFirstIncompleteStep()
        {
            return _onboardingSteps.FirstOrDefault(s => !s.IsCompleted);
        }

        private OnboardingStep GetLastCompletedStep()
        {
            return _onboardingSteps.LastOrDefault(s => s.IsCompleted);
        }

        /// <summary>
        /// A null step, meaning an unknown number or no incomplete step left, is a no-op rather
        /// than an error.
        /// </summary>
        private async Task RunStep(OnboardingStep stepToRun)
        {
            if (stepToRun == null)
                return;

            await InvokeDisplayAction(stepToRun);
        }

        private async Task InvokeDisplayAction(OnboardingStep stepToRun)
        {
            if (stepToRun.IsCompleted)
                return;

            // The display action gets this step's number and the current total, for example step 2
            // of 3. If it throws, the Complete call below is skipped and the step stays
            // incomplete.
            await stepToRun.DisplayAction(new StepNumeration(stepToRun.StepNo, _onboardingSteps.Count));
            stepToRun.Complete();
        }
    }
}
