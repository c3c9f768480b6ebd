/*
 * Holds the leak protection execution strategy experiment key as a constant.
 */
namespace Calvelix.Service.Features.LeakProtection.Experiments;

public class ExperimentNames
{
    public const string LeakProtectionExecutionStrategy = "feature_leak_protection_execution_strategy_windows";
}
