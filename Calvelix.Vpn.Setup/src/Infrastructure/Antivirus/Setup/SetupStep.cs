/*
 * Wraps one setup action as a link in a chain: Start raises a started event and runs the action,
 * and completion arrives later through the notifier's Finished event. On success it raises a
 * finished event and starts NextStep; on failure, including an exception from the action, it
 * raises an unsuccessful finish and the chain stops. Atomic flags make start and finish each
 * happen once.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Domain.Antivirus.Setup;
using Calvelix.Infrastructure.Antivirus.Setup.ActionNotifiers;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Antivirus.Setup
{
	public class SetupStep : ISetupStep
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		private readonly AntivirusSetupStep _step;
		private readonly Func<Task> _stepAction;
		private readonly IActionFinishedNotifier _actionFinishedNotifier;

		public event Action<SetupStep, AntivirusSetupStepStarted> StepStarted;
		public event Action<SetupStep, AntivirusSetupStepFinished> StepFinished;

		public SetupStep(AntivirusSetupStep step, Func<Task> stepAction, IActionFinishedNotifier actionFinishedNotifier)
		{
			_step = step;
			_stepAction = stepAction;
			_actionFinishedNotifier = actionFinishedNotifier;
		}

		public ISetupStep NextStep { get; set; }

		private readonly AtomicValue<bool> _started = new AtomicValue<bool>(false);
		private readonly AtomicValue<bool> _finished = new AtomicValue<bool>(false);

		public async Task Start()
		{
			// Only the first call that flips the flag to true proceeds; later calls return at
			// once.
			if (!_started.UpdateIfDifferent(true))
			{
				return;
			}

			try
			{
				// Subscribing before the action runs means a completion signalled during it is
				// still seen.
				_actionFinishedNotifier.Finished += OnActionFinished;
				RaiseStepStarted();
				await _stepAction();
			}
			catch (Exception ex)
			{
				Logger.Error(ex, $"An error occurred while executing action [{_step}] skipping it by notification");
				OnActionFinished(false);
			}
		}

		/// <summary>
		/// Guarded so that a notification and the exception path cannot both finish the step.
		/// </summary>
		private async void OnActionFinished(bool success)
		{
			if (!_finished.UpdateIfDifferent(true))
			{
				return;
			}

			Unsubscribe();

			if (success)
			{
				RaiseStepFinished(isSuccessful: true);
				await NextActionStart();
			}
			else
			{
				RaiseStepFinished(isSuccessful: false);
			}
		}

		private void Unsubscribe()
		{
			_actionFinishedNotifier.Finished -= OnActionFinished;
			_actionFinishedNotifier.Unsubscribe();
		}

		private void RaiseStepFinished(bool isSuccessful)
		{
			StepFinished?.Invoke(this, new AntivirusSetupStepFinished(_step, isSuccessful));
		}

		private void RaiseStepStarted()
		{
			StepStarted?.Invoke(this, new AntivirusSetupStepStarted(_step));
		}

		private async Task NextActionStart()
		{
			if (NextStep != null)
			{
				await NextStep.Start();
			}
		}
	}
}
