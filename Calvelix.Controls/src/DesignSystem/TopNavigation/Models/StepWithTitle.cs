/*
 * A step's title plus reached, finished and enabled flags, all defaulting false.
 */
namespace Calvelix.Controls.DesignSystem.TopNavigation.Models;

public record StepWithTitle(string Title, bool IsReached = false, bool IsFinished = false, bool IsEnabled = false);
