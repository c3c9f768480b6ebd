/*
 * Shows an onboarding answer in the resource culture. It looks up a resource whose key is built
 * from the answer's slug and falls back to the answer's own text when no resource is found.
 */
using System;
using System.Windows.Data;
using Calvelix.Application.Resources;
using Calvelix.Domain.Features.DynamicOnboarding;

namespace Calvelix.Application.Converters;

public class LocalizedDynamicOnboardingAnswerConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
	{
		if (value is not OnboardingAnswer onboardingAnswer)
		{
			// A null or mismatched value throws here, before the target type is checked.
			throw new ArgumentException($"{nameof(LocalizedDynamicOnboardingAnswerConverter)} value expected to be of type {typeof(OnboardingAnswer)}");
		}

		if (!targetType.IsAssignableFrom(typeof(string)))
		{
			throw new ArgumentException($"{nameof(LocalizedDynamicOnboardingAnswerConverter)} targetType expected to be of type {typeof(string)}");
		}

		// A missing resource (null) and any exception during the lookup both fall back to the raw
		// Answer text, so a gap in localization does not break the binding.
		try
		{
			return Texts.ResourceManager.GetString($"DynamicOnboarding_Survey_Answer_{onboardingAnswer.Slug}", Texts.Culture) ?? onboardingAnswer.Answer;
		}
		catch (Exception)
		{
			return onboardingAnswer.Answer;
		}
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
	{
		throw new System.NotImplementedException();
	}
}
