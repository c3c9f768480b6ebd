/*
 * Keeps a context menu command in step with the antivirus state, reacting to subscription, setup,
 * language and service-start events from the event aggregator. Registration and enabling happen
 * only through the installer and registrator checks below, and the command text always comes from
 * Texts.ContextMenuCommandName. Instances subscribe themselves in the constructor, so creating one
 * is enough to make the handlers live.
 */
using NLog;
using TelleRen.Core.Contracts.Setup;
using TelleRen.Core.Contracts.Setup.Models;
using Calvelix.AntivirusService.Features.Localization.Events;
using Calvelix.AntivirusService.Features.Setup.Events;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.AntivirusService.Resources.Translations;
using Calvelix.Messaging;
using Calvelix.Utilities.ContextMenu;

namespace Calvelix.AntivirusService.Features.Scanning.ProcessManagers;

public class AntivirusContextMenuRegistrationManager : IHandle<AntivirusSubscriptionActivated>,
    IHandle<AntivirusSubscriptionDeactivated>,
    IHandle<SetupFinished>, IHandle<LanguageUpdated>, IHandle<ServiceStarted>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IContextMenuRegistrator _contextMenuRegistrator;
    private readonly IAntivirusInstaller _antivirusInstaller;

    public AntivirusContextMenuRegistrationManager(IEventAggregator eventAggregator,
        IContextMenuRegistrator contextMenuRegistrator, IAntivirusInstaller antivirusInstaller)
    {
        _contextMenuRegistrator = contextMenuRegistrator;
        _antivirusInstaller = antivirusInstaller;
        eventAggregator.Subscribe(this);
    }

    /// <summary>
    /// Does nothing unless the installer reports Installed. An unregistered command is registered,
    /// a registered but disabled one is re-enabled, and a registered, enabled one is left as it is.
    /// </summary>
    public Task HandleAsync(AntivirusSubscriptionActivated message, CancellationToken cancellationToken)
    {
        InstallationStatus installationStatus = _antivirusInstaller.GetInstallationStatus();

        if (installationStatus != InstallationStatus.Installed)
            return Task.CompletedTask;

        if (!IsRegistered())
        {
            RegisterContextMenu();
            return Task.CompletedTask;
        }

        if (IsDisabled()) _contextMenuRegistrator.Enable();

        return Task.CompletedTask;
    }

    /// <summary>
    /// The enabled check means Disable is only called on a command that is currently enabled, so a
    /// repeated deactivation makes no second call.
    /// </summary>
    public Task HandleAsync(AntivirusSubscriptionDeactivated message, CancellationToken cancellationToken)
    {
        if (IsDisabled()) return Task.CompletedTask;
        _contextMenuRegistrator.Disable();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Renames the command whenever the language changes, without checking whether it is registered
    /// or enabled.
    /// </summary>
    public Task HandleAsync(LanguageUpdated message, CancellationToken cancellationToken)
    {
        _contextMenuRegistrator.UpdateName(Texts.ContextMenuCommandName);
        return Task.CompletedTask;
    }

    public Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        // Runs once per service start and leaves the registered and enabled state untouched.
        _contextMenuRegistrator.SynchronizePath();
        return Task.CompletedTask;
    }

    public Task HandleAsync(SetupFinished message, CancellationToken cancellationToken)
    {
        // A failed setup leaves the menu alone. A successful one registers straight away, without
        // looking at the subscription or any existing registration.
        if (!message.WasSuccess) return Task.CompletedTask;

        RegisterContextMenu();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The failure is logged and then rethrown, so the handler that called this also fails rather
    /// than carrying on silently.
    /// </summary>
    private void RegisterContextMenu()
    {
        try
        {
            _logger.Info("Adding context menu commands");

            _contextMenuRegistrator.Register(Texts.ContextMenuCommandName);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to add context menu commands");
            throw;
        }
    }

    private bool IsRegistered()
    {
        return _contextMenuRegistrator.IsRegistered();
    }

    /// <summary>
    /// Inverts IsEnabled, so the handlers above read as checks on a disabled state.
    /// </summary>
    private bool IsDisabled()
    {
        return !_contextMenuRegistrator.IsEnabled();
    }
}
