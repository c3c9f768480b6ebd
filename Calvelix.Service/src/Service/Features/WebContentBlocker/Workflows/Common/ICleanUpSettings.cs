namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

/// <summary>
/// Marks a context that the clean-up step accepts; the step reads what to clean from the repository, not from the context.
/// </summary>
public interface ICleanUpSettings
{
}
