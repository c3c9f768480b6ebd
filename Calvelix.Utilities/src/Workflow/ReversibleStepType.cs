/*
 * Kinds of workflow step: regular, forced rollback, or non-rollback.
 */
namespace Calvelix.Utilities.Workflow;

public enum ReversibleStepType
{
    RegularStep,
    ForcedRollbackStep,
    NonRollbackStep
}
