/*
 * Plain settable bag of application timing settings and one startup flag; nothing here validates
 * values, so zero or negative spans are accepted as given.
 */
namespace Calvelix.Domain.Application;

public class AppOptions
{
    public TimeSpan UpdateRemindInterval { get; set; }
    public TimeSpan PaymentMethodStatusCheckInterval { get; set; }
    public TimeSpan HeaderNotificationTimeout { get; set; }
    public TimeSpan ServerIncidentCheckInterval { get; set; }
    public TimeSpan OptimalLocationPrefetchInterval { get; set; }
    public TimeSpan PauseVpnDialogOnDisconnectInterval { get; set; }
    public TimeSpan LoginCodeExpiration { get; set; }
    /// <summary>
    /// A whole-second integer count, unlike the TimeSpan settings around it.
    /// </summary>
    public int PasswordChangeCancellationTokenDelayInSeconds { get; set; }
    public bool HadDbOnStartUp { get; set; }
}
