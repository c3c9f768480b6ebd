/*
 * Titled step; any flag left out of the constructor is false.
 */
namespace Calvelix.Controls.ProgressBar.Models
{
	public record StepWithTitle(string Title, bool IsReached = false, bool IsFinished = false,
		bool IsEnabled = false);
}
