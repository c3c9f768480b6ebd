/*
 * Collects a connectivity complaint. The user picks an issue type and may type a description, and
 * the submit flag is recomputed whenever either changes. Send closes the dialog and starts the
 * analytics event, connection report and optional diagnostics without awaiting them. It then
 * clears the description, publishes a beta-testing trigger and, unless the type is BlockedContent,
 * opens the problem-solutions dialog for that type. Closing through CloseAction also sends the
 * report with the current type and description.
 */
#region

using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Domain.VPN;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Features.PublicBetaTesting.Events;
using Calvelix.Home;
using Calvelix.Utilities;

#endregion

namespace Calvelix.Dialogs.ConnectivityIssues.ViewModels
{
	public class ConnectivityFeedbackDialogViewModel : DialogScreen
	{
		private readonly IConnectionRating _connectionRating;
		private readonly IVpnConnectionManager _vpnConnectionManager;
		private readonly IDiagnosticsClient _diagnosticsClient;
		private readonly IAnalyticsController _analyticsController;
		private ConnectivityIssuesType _issueType;
		private string _description;
		private bool _isBusy;
		private bool _isAllowToSendFeedback;
		private bool _isAllowToSendDiagnostics;

		public ConnectivityFeedbackDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, ILegacyDialogManager dialogManager,
			IConnectionRating connectionRating, IVpnConnectionManager vpnConnectionManager, IDiagnosticsClient diagnosticsClient,
			ICultureController cultureController) : base(eventAggregator, analyticsController, dialogManager, cultureController)
		{
			_analyticsController = analyticsController;
			_connectionRating = connectionRating;
			_vpnConnectionManager = vpnConnectionManager;
			_diagnosticsClient = diagnosticsClient;
			// Going through the property instead of the field runs UpdateSubmitButton, so
			// IsAllowToSendFeedback starts out true.
			IssueType = ConnectivityIssuesType.ConnectivityIssues;
		}

		public ConnectivityIssuesType IssueType
		{
			get => _issueType;
			set
			{
				// Every change of type re-evaluates whether submitting is allowed.
				Set(ref _issueType, value);
				UpdateSubmitButton();
			}
		}

		public string Description
		{
			get => _description;
			set
			{
				Set(ref _description, value);
				UpdateSubmitButton();
			}
		}

		public bool IsBusy
		{
			get => _isBusy;
			set => Set(ref _isBusy, value);
		}

		public bool IsAllowToSendFeedback
		{
			get => _isAllowToSendFeedback;
			set => Set(ref _isAllowToSendFeedback, value);
		}

		public bool IsAllowToSendDiagnostics
		{
			get => _isAllowToSendDiagnostics;
			set => Set(ref _isAllowToSendDiagnostics, value);
		}

		public Action CloseAction => async () =>
		{
			await TryCloseAsync();
			// The report names the connection of the manager's most recent location, read after
			// the dialog has closed.
			await _connectionRating.SendReport(false, _vpnConnectionManager.MostRecentLocation.ConnectionName, Description, IssueType.ToString());
		};

		public void SelectIssueType(ConnectivityIssuesType type)
		{
			IssueType = type;
		}

		public async Task Send()
		{
			// Ignores a second Send while the first is still awaiting, since IsBusy is only
			// cleared further down.
			if (IsBusy)
			{
				return;
			}

			IsBusy = true;
			await TryCloseAsync();

			_analyticsController.TriggerEvent("ConnectivityIssues", "SendIssue", _issueType.ToString()).Forget();
			_connectionRating.SendReport(false, _vpnConnectionManager.MostRecentLocation.ConnectionName, Description, IssueType.ToString()).Forget();

			if (IsAllowToSendDiagnostics)
			{
				// The description goes out under the fixed reason "bad_connection_rating", and
				// only when the user opted in.
				_diagnosticsClient.CollectDiagnostics("bad_connection_rating", _description).Forget();
			}

			IsBusy = false;
			// Clearing the description also re-runs UpdateSubmitButton through the setter.
			Description = "";
			await PublishMessageSilently(new BetaTestingInvitationTrigger());

			// The solutions dialog is keyed by the same issue type that was reported.
			if (_issueType != ConnectivityIssuesType.BlockedContent)
			{
				await DialogManager.LegacyShowProblemSolutions(_issueType);
			}
		}

		private void UpdateSubmitButton()
		{
			// Example: Other with an empty description gives false, Other with "slow" gives true,
			// and any other type gives true.
			IsAllowToSendFeedback = IssueType != ConnectivityIssuesType.Other || !string.IsNullOrEmpty(Description);
		}

		public delegate ConnectivityFeedbackDialogViewModel Factory();
	}
}
