/*
 * Shows localized taskbar balloon notifications about the scan. Each call builds the text and
 * theme from the settings repository on the calling thread. It then shows a custom balloon on a
 * new STA thread that runs its own dispatcher loop until NotificationContext shuts it down when
 * the view unloads. Errors while preparing are logged, not thrown.
 */
using TelleRen.ContextMenu.Commands.Notifications;
using TelleRen.ContextMenu.Commands.Resources.Translations;
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Resources;
using System.Threading;
using System.Windows.Controls.Primitives;

namespace TelleRen.ContextMenu.Commands.Services;

public interface INotifier
{
    void NotifyScanStarting();
    void NotifyScanIsInProgress();
    void NotifyScanFailed();
}


public class Notifier : INotifier
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly ISettingsRepository _settingsRepository;
    private readonly NotifierOptions _options;

    public Notifier(NotifierOptions options, ISettingsRepository settingsRepository)
    {
        _options = options;
        _settingsRepository = settingsRepository;
    }

    /// <summary>
    /// The Texts property name is passed as the resource key and looked up at run time in
    /// GetNotificationText.
    /// </summary>
    public void NotifyScanStarting() =>
        Notify(nameof(Texts.Notification_ScanStarting));

    public void NotifyScanIsInProgress() =>
        Notify(nameof(Texts.Notification_ScanInProgress));

    public void NotifyScanFailed() =>
        Notify(nameof(Texts.Notification_FailedToStartScan));

    private void Notify(string resourceName)
    {
        try
        {
            // Built before the thread starts so a missing resource or a settings failure is caught
            // below; failures inside the new thread fall outside this try.
            var model = CreateNotificationModel(resourceName);

            var thread = new Thread(() =>
            {
                ShowNotification(model);
            });

            // WPF UI needs an STA thread. The thread is foreground, so the process stays alive
            // after Main returns until the balloon's dispatcher shuts down.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Failed to show context menu notification");
        }
    }

    private void ShowNotification(NotificationModel model)
    {
        var taskbarIcon = new TaskbarIcon();
        var view = CreateNotification(taskbarIcon, model);

        // The timeout is given in milliseconds, so 3 seconds becomes 3000.
        taskbarIcon.ShowCustomBalloon(view, PopupAnimation.Fade, (int)_options.NotificationTimeout.TotalMilliseconds);
        // Blocks this thread processing UI messages until NotificationContext calls
        // InvokeShutdown.
        System.Windows.Threading.Dispatcher.Run();
    }

    private NotificationModel CreateNotificationModel(string resourceName) => new()
    {
        NotificationText = GetNotificationText(resourceName),
        IsDarkMode = _settingsRepository.GetIsDarkMode()
    };

    private string GetNotificationText(string resourceName)
    {
        var culture = _settingsRepository.GetCulture();
        _logger.Info("Setting to culture: " + culture.TwoLetterISOLanguageName);
        var text = Texts.ResourceManager.GetString(resourceName, _settingsRepository.GetCulture());
        return text ?? throw new MissingManifestResourceException("Resource with name " + resourceName + " could not be found.");
    }

    private static NotificationView CreateNotification(TaskbarIcon taskbarIcon, NotificationModel model)
    {
        var viewModel = new NotificationViewModel(model);
        var view = new NotificationView
        {
            DataContext = viewModel
        };
        InitializeNotificationContext(taskbarIcon, view);
        view.InitializeComponent();
        return view;
    }

    private static void InitializeNotificationContext(TaskbarIcon taskbarIcon, NotificationView view)
    {
        _ = new NotificationContext(taskbarIcon, view);
    }
}
