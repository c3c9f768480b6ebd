/*
 * Immutable record of one numbered step and whether progress has reached it.
 */
namespace Calvelix.Controls.ProgressBar.Models
{
	public sealed class Step
	{
		public Step(int stepNumber, bool isReached)
		{
			StepNumber = stepNumber;
			IsReached = isReached;
		}

		public int StepNumber { get; }

		public bool IsReached { get; }
	}
}
