/*
 * Checks the signed-in user's payment notifications on a timer and reports the first one to
 * subscribers. Login starts the timer with the interval from AppOptions, and logout stops it. On
 * each tick the server's notification type strings are fetched with a 30-second timeout, mapped to
 * PaymentNotificationType, and the first mapped value is raised through
 * OnPaymentNotificationChecked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using LogManager = NLog.LogManager;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Application;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Payment;

namespace Calvelix.Infrastructure.Payment
{
    public class PaymentMethodStatus : IPaymentMethodStatus, IHandle<UserLoggedIn>, IHandle<UserLoggedOut>
    {
        private readonly TimeSpan _checkInterval;

        private readonly ITimerObsolete _timer;

        private readonly IUserClient _userClient;

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Raised on every tick, including when the API call failed. In that case the list is empty
        /// and the argument is the enum's default value.
        /// </summary>
        public event EventHandler<PaymentNotificationType> OnPaymentNotificationChecked;

        public PaymentMethodStatus(AppOptions appOptions, IUserClient userClient, ITimerObsolete timer)
        {
            _checkInterval = appOptions.PaymentMethodStatusCheckInterval;
            _userClient = userClient;
            _timer = timer;
        }

        public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
        {
            // Starts the repeating check with GetCurrentPaymentNotification as the callback, at
            // the configured interval.
            _timer.Start(_checkInterval, GetCurrentPaymentNotification, true);
            return Task.CompletedTask;
        }

        public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
        {
            _timer.Stop();
            return Task.CompletedTask;
        }

        private async Task GetCurrentPaymentNotification()
        {
            List<PaymentNotificationType> list = await GetPaymentNotificationsFromApi();
            // Only the first notification in server order is reported. Any others in the same
            // response are dropped.
            this.OnPaymentNotificationChecked?.Invoke(this, list.FirstOrDefault());
        }

        private async Task<List<PaymentNotificationType>> GetPaymentNotificationsFromApi()
        {
            try
            {
                using CancellationTokenSource cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(30.0));
                // The token source cancels the request after 30 seconds and is disposed when the
                // block ends.
                return (await _userClient.GetUserPaymentNotifications(cancellationTokenSource.Token)).Select(Map).ToList();
            }
            catch (Exception exception) when (exception.IsApiException())
            {
                _logger.Error(exception, "Failed to get payment notifications.");
                return new List<PaymentNotificationType>();
            }
        }

        private static PaymentNotificationType Map(string type)
        {
            // Unknown type strings map to None, so a new server value does not throw.
            return type switch
            {
                "turned_off_renewal_and_support_provider" => PaymentNotificationType.TurnOnAutoRenewal, 
                "turned_off_renewal_and_not_support_provider" => PaymentNotificationType.UpdatePaymentMethod, 
                "renewal_and_before_expired" => PaymentNotificationType.PaymentMethodExpired, 
                "did_not_charge" => PaymentNotificationType.PaymentFailed, 
                _ => PaymentNotificationType.None, 
            };
        }
    }
}
