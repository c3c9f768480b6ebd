/*
 * Collects webcam protection analytics. Handlers for service availability and protection state
 * changes drive a timer: while protection is on, the timer periodically reports that protection is
 * on together with the trusted app count, and when protection is off or the service is
 * unavailable, the timer stops. Webcam access requests raise an app status event. The public
 * methods record user actions on settings and notifications as settings-change or button-click
 * events whose tasks are not awaited.
 */
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Concurrency;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TelleRen.Analytics;

#nullable disable
public class WebcamProtectionAnalytics : IWebcamProtectionAnalytics, IHandle<WebcamAccessRequested>, IHandle<AntivirusServiceAvailabilityChanged>, IHandle<WebcamProtectionStateChanged>
{
  private readonly IAnalyticsController _analyticsController;
  private readonly IWebcamProtectionClient _webcamProtectionClient;
  private readonly ITrustedAppClient _trustedAppClient;
  private readonly ITimerObsolete _webcamProtectionOnTimer;
  private readonly AntivirusAnalyticsOptions _options;

  public WebcamProtectionAnalytics(
    IAnalyticsController analyticsController,
    IWebcamProtectionClient webcamProtectionClient,
    ITrustedAppClient trustedAppClient,
    ITimerObsolete webcamProtectionOnTimer,
    AntivirusAnalyticsOptions options)
  {
    this._analyticsController = analyticsController;
    this._webcamProtectionClient = webcamProtectionClient;
    this._trustedAppClient = trustedAppClient;
    this._webcamProtectionOnTimer = webcamProtectionOnTimer;
    this._options = options;
  }

  public async Task HandleAsync(
    AntivirusServiceAvailabilityChanged message,
    CancellationToken cancellationToken)
  {
    // An unavailable service stops the timer directly; otherwise the current protection state is
    // queried, and ValueOrDefault supplies the fallback when the query gives no value.
    if (!message.IsAvailable)
      this.HandleWebcamProtectionOnReportingTimer(false);
    else
      this.HandleWebcamProtectionOnReportingTimer((await this._webcamProtectionClient.IsWebcamProtectionOn()).ValueOrDefault);
  }

  /// <summary>
  /// Each access request is reported as WebcamAccessDenied; the message contents are not used.
  /// </summary>
  public Task HandleAsync(WebcamAccessRequested message, CancellationToken cancellationToken)
  {
    this._analyticsController.TriggerAppStatusEvent("WebcamAccessDenied");
    return Task.CompletedTask;
  }

  public Task HandleAsync(WebcamProtectionStateChanged message, CancellationToken cancellationToken)
  {
    this.HandleWebcamProtectionOnReportingTimer(message.IsOn);
    return Task.CompletedTask;
  }

  public void WebcamProtectionChangedByUser(bool isEnabled)
  {
    // Maps true to "On" and false to "Off" for the settings-change label.
    string label = !isEnabled ? "Off" : "On";
    this._analyticsController.TriggerSettingsChangeEvent(new EventData()
    {
      Action = "WebcamProtection",
      Label = label
    }).Forget();
  }

  public void UserAddedTrustedApps(int count)
  {
    // Adding and removing share the action name "WebcamProtectionAddTrustedApp" and differ only in
    // the "Add" or "Remove" label, with the number of apps as the value.
    this._analyticsController.TriggerButtonClickEvent("WebcamProtectionAddTrustedApp", "Add", new int?(count)).Forget();
  }

  public void UserRemovedTrustedApps(int count)
  {
    this._analyticsController.TriggerButtonClickEvent("WebcamProtectionAddTrustedApp", "Remove", new int?(count)).Forget();
  }

  public void UserWasNotifiedAppAccessToWebcamBlocked()
  {
    this._analyticsController.TriggerNotificationEvent("WebcamAccessDenied").Forget();
  }

  public void UserSelectedToContinueBlockingFromNotification()
  {
    this._analyticsController.TriggerButtonClickEvent("WebcamAccessDeniedNotification", "ContinueBlocking").Forget();
  }

  public void UserSelectedToAddToListFromNotification()
  {
    this._analyticsController.TriggerButtonClickEvent("WebcamAccessDeniedNotification", "AddToList").Forget();
  }

  public void UserSelectedToAllowFromNotification()
  {
    this._analyticsController.TriggerButtonClickEvent("WebcamAppAccessRequestNotification", "Allow").Forget();
  }

  public void UserSelectedToDenyFromNotification()
  {
    this._analyticsController.TriggerButtonClickEvent("WebcamAppAccessRequestNotification", "Deny").Forget();
  }

  public void UserSelectedToCloseNotification()
  {
    this._analyticsController.TriggerButtonClickEvent("WebcamAppAccessRequestNotification", "X").Forget();
  }

  /// <summary>
  /// Single switch for the periodic report: true starts the timer with
  /// WebcamProtectionOnReportInterval and WebcamProtectionOn as its callback, and false stops it.
  /// </summary>
  private void HandleWebcamProtectionOnReportingTimer(bool isWebcamProtectionOn)
  {
    if (!isWebcamProtectionOn)
    {
      this._webcamProtectionOnTimer.Stop();
    }
    else
    {
      this._webcamProtectionOnTimer.Start(this._options.WebcamProtectionOnReportInterval, () => this.WebcamProtectionOn(), true);
    }
  }

  /// <summary>
  /// Timer callback. It asks the trusted app client for the count and sends a WebcamProtectionOn
  /// app status event with it only when that call succeeds; on failure nothing is reported for that
  /// tick.
  /// </summary>
  private async Task WebcamProtectionOn()
  {
    (await this._trustedAppClient.GetTrustedAppCount()).OnSuccess<long>(appCount =>
    {
      // The long count is cast to int to fit the event's int? value parameter.
      this._analyticsController.TriggerAppStatusEvent("WebcamProtectionOn", null, new int?((int) appCount)).Forget();
    });
  }
}
