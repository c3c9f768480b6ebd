/*
 * Declares one factory method per web content blocker workflow step. Each method returns an
 * IReversibleStep whose type argument is the narrow context interface that step reads. Some steps
 * share a context: IDnsFilterSettings serves both starting the listener and stopping the proxy,
 * ISettings serves both the database save and the category update, and IIPv6Settings serves both
 * IPv6 steps.
 */
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;
using Calvelix.Utilities.Workflow;

namespace Calvelix.Service.Features.WebContentBlocker.Factories;

public interface IWebContentBlockerWorkflowStepFactory
{
    IReversibleStep<IDnsFilterSettings> CreateStartLocalDnsListenerStep();
    IReversibleStep<IUpdateNetworkAdapterConfiguration> CreateUpdateNetworkAdapterStep();
    IReversibleStep<IRestoreNetworkAdapterConfiguration> CreateRestoreNetworkAdapterStep();
    IReversibleStep<IRestoreNetworkAdapterOnShutdownConfiguration> CreateRestoreOnShutDownNetworkAdapterStep();
    IReversibleStep<ISettings> CreateSaveWebContentBlockerSettingsToDbStep();
    IReversibleStep<ISyncSettings> CreateSendSettingsToApiStep();
    IReversibleStep<IDnsFilterSettings> CreateStopLocalDnsProxyStep();
    IReversibleStep<ILeakProtectionReconfigurationSettings> CreateReconfigureLeakProtectionStep();
    IReversibleStep<ISettings> CreateUpdateBlockedCategoriesStep();
    IReversibleStep<IIPv6Settings> CreateEnableIPv6Step();
    IReversibleStep<IIPv6Settings> CreateDisableIPv6Step();
    IReversibleStep<ICleanUpSettings> CreateCleanupDatabaseFromPreviousSessionsStep();
    IReversibleStep<IUpdateDnsResolverSettings> CreateUpdateDnsResolverStep();
    /// <summary>
    /// Unlike the other step contexts, this one has settable list properties, so a step's context
    /// can still change after it is built.
    /// </summary>
    IReversibleStep<IUpdateNetworkAdapterProfilesStep> CreateSynchronizeNetworkAdapterProfilesStep();
    IReversibleStep<ICheckDnsResolutionSettings> CreateCheckDnsResolutionStep();
}
