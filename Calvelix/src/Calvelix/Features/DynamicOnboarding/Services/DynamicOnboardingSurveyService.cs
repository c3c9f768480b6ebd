/*
 * Runs the onboarding survey flow between the API client, local onboarding storage and UI events.
 * Start fetches the survey; on success it maps the DTO to an entity and publishes
 * StartOnboardingSurvey, and on failure it marks the questions as shown and publishes
 * OnboardingSurveyCompleted. Complete then saves the shown flag, sends each chosen answer and
 * closes the survey on the server. The reset flag is given to Start and held in a field, so
 * Complete must be called after Start to carry it into the closing events.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Models.Onboarding;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Mappers;
using Calvelix.Infrastructure.Onboarding;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.Services
{
    public class DynamicOnboardingSurveyService : IDynamicOnboardingSurveyService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IEventAggregator _eventAggregator;
        private readonly IOnboardingApiClient _onboardingApiClient;
        private readonly IOnboardingRepository _onboardingRepository;
        /// <summary>
        /// Set by Start and read later by both the skip path and Complete's closing events.
        /// </summary>
        private bool _isResetMode;

        public DynamicOnboardingSurveyService(
            IOnboardingApiClient onboardingApiClient,
            IOnboardingRepository onboardingRepository,
            IEventAggregator eventAggregator
        )
        {
            _onboardingApiClient = onboardingApiClient;
            _onboardingRepository = onboardingRepository;
            _eventAggregator = eventAggregator;
        }

        public async Task Start(bool isResetMode = false)
        {
            _logger.Info("Getting onboarding survey.");

            _isResetMode = isResetMode;

            var result = await _onboardingApiClient.GetOnboardingSurvey();

            await result.OnSuccessAsync(async (dto) => await SendEventToStartSurvey(dto));

            await result.OnFailureAsync(async (errors) => await SendEventToSkipSurvey(errors));
        }

        public async Task Complete(OnboardingSurvey survey)
        {
            // An unanswered survey is ignored: nothing is stored, sent or published.
            if (survey.IsAnswered)
            {
                await CompleteSurveyAnswers(survey);
                // Answers go out before the close call, and the close uses the reset flag stored
                // by Start.
                await CloseSurvey(survey, _isResetMode);
            }
        }

        private async Task SendEventToSkipSurvey(IList<FluentResults.IError> errors)
        {
            _logger.Warn($"Failed to get onboarding survey. {errors?.FirstOrDefault()?.Message}");

            // The shown flag is set even though the survey was never displayed.
            await _onboardingRepository.SetAreOnboardingSurveyQuestionsShown(true);
            await _eventAggregator.PublishOnUIThreadAsync(new Messages.OnboardingSurveyCompleted(_isResetMode));
        }

        private async Task SendEventToStartSurvey(FluentResults.Result<SurveyDto> result)
        {
            _logger.Info("Onboarding survey received successfully.");
            // Value is read without a check because this method is only passed to the success
            // handler.
            var survey = result.Value.ToEntity();
            await _eventAggregator.PublishOnUIThreadAsync(new Messages.StartOnboardingSurvey(survey));
        }

        private async Task CloseSurvey(OnboardingSurvey survey, bool isResetMode = false)
        {
            _logger.Info("Closing onboarding survey.");

            var apiResult = await _onboardingApiClient.CloseOnboardingSurvey(survey.Id);

            await apiResult.OnSuccessAsync(async () =>
            {
                _logger.Info("Onboarding survey closed successfully.");
                await _eventAggregator.PublishOnUIThreadAsync(new Messages.OnboardingSurveyCompleted(isResetMode));
            });

            // A failed close publishes EndOnboardingSurvey instead of OnboardingSurveyCompleted,
            // with the same reset flag.
            await apiResult.OnFailureAsync(async (errors) =>
            {
                _logger.Warn($"Failed to close onboarding survey. {errors?.FirstOrDefault()?.Message}");
                await _eventAggregator.PublishOnUIThreadAsync(new Messages.EndOnboardingSurvey(isResetMode));
            });
        }

        private async Task CompleteSurveyAnswers(OnboardingSurvey survey)
        {
            await _onboardingRepository.SetAreOnboardingSurveyQuestionsShown(true);

            _logger.Info("Completing onboarding survey answers.");

            // Questions without a SelectedAnswer are skipped, so three questions with two answered
            // produce two sends, awaited one after another.
            var questions = survey.Questions.Where(a => a.SelectedAnswer is not null);

            foreach (OnboardingQuestion question in questions)
            {
                await _onboardingApiClient.SendOnboardingSurveyAnswer(
                    survey.Id,
                    question.Id,
                    question.SelectedAnswer.Id,
                    question.SelectedAnswer.Answer
                );
            }
        }
    }
}
