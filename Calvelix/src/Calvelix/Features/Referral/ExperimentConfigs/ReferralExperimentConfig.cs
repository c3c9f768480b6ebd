namespace Calvelix.Features.Referral.ExperimentConfigs;

/// <summary>
/// Config of the "feature_raf_exposure_improvements_windows" experiment: how long the referral
/// notification stays hidden after each dismissal, when the dismissal counter starts over, and how
/// long a closed settings banner stays hidden.
/// </summary>
public record ReferralExperimentConfig
{
	public TimeSpan[] HideNotificationFor { get; init; } = [];

	public TimeSpan ResetHideNotificationCounterAfter { get; init; }

	public TimeSpan HideSettingsBannerFor { get; init; }
}
