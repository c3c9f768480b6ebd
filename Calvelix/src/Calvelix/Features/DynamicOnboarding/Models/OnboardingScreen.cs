/*
 * Describes one screen of an onboarding flow: the view model type to show, an optional task and
 * product id, and a status that Complete, Rollback and Skip overwrite. SurveyContext holds a
 * survey question, its answer choices and the chosen answer.
 */
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Domain.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Enums;

namespace Calvelix.Features.DynamicOnboarding.Models;

public class OnboardingScreen
{
    public OnboardingScreen(Type type, Guid? productId = null)
    {
        TypeOfViewModel = type;
        ProductId = productId;
    }

    public OnboardingScreen(Type type, OnboardingTask task, Guid? productId = null)
    {
        TypeOfViewModel = type;
        Task = task;
        ProductId = productId;
    }

    public Guid? ProductId { get; }
    public Type TypeOfViewModel { get; }
    /// <summary>
    /// Only the three methods below change this; until one is called, it holds the enum's default
    /// value.
    /// </summary>
    public OnboardingScreenStatuses Status { get; private set; }
    public OnboardingProductNames ProductName { get; set; }
    public OnboardingTask? Task { get; }

    public void Complete() => Status = OnboardingScreenStatuses.Completed;

    public void Rollback() => Status = OnboardingScreenStatuses.NotStarted;

    public void Skip() => Status = OnboardingScreenStatuses.Skipped;
}

public class SurveyContext
{
    public String Question { get; set; }
    /// <summary>
    /// Starts as an empty list, so answers can be added without a null check unless a caller
    /// assigns null.
    /// </summary>
    public List<String> Answers { get; set; } = new List<String>();
    public String SelectedAnswer { get; set; }
}
