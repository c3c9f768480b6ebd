/*
 * Shows an onboarding question in the resource culture. It looks up a resource keyed by
 * "DynamicOnboarding_Survey_Question_" plus the question's slug, and uses the question's own text
 * if no resource is found.
 */
using System;
using System.Windows.Data;
using Calvelix.Application.Resources;
using Calvelix.Domain.Features.DynamicOnboarding;

namespace Calvelix.Application.Converters;

public class LocalizedDynamicOnboardingQuestionConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
	{
		// The value must be an OnboardingQuestion and the target must accept a string; otherwise
		// ArgumentException is thrown.
		if (value is not OnboardingQuestion onboardingQuestion)
		{
			throw new ArgumentException($"{nameof(LocalizedDynamicOnboardingQuestionConverter)} value expected to be of type {typeof(OnboardingQuestion)}");
		}

		if (!targetType.IsAssignableFrom(typeof(string)))
		{
			throw new ArgumentException($"{nameof(LocalizedDynamicOnboardingQuestionConverter)} targetType expected to be of type {typeof(string)}");
		}

		// The catch covers any failure in the resource lookup, so it ends in the same untranslated
		// Question text as a missing key.
		try
		{
			return Texts.ResourceManager.GetString($"DynamicOnboarding_Survey_Question_{onboardingQuestion.Slug}", Texts.Culture) ?? onboardingQuestion.Question;
		}
		catch (Exception)
		{
			return onboardingQuestion.Question;
		}
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
	{
		throw new System.NotImplementedException();
	}
}
