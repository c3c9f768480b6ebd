/*
 * Builds and hands out feedback rules keyed by feature. The constructor registers fixed rules for
 * four features. Web protection gets a composite made of one interval rule per antivirus feature
 * plus its own default rule. Any other feature gets a new default rule on each request. Rules are
 * resolved from the service provider with the feature and interval passed as named constructor
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Calvelix.Domain.Feedback;
using Calvelix.FeatureFeedback.Models;
using Calvelix.FeatureFeedback.Options;
using Calvelix.FeatureFeedback.Rules;
using Calvelix.Utilities.Registration;

namespace Calvelix.FeatureFeedback.Providers;

public class FeatureFeedbackRuleProvider : IFeatureFeedbackRuleProvider
{
    private readonly Calvelix.Utilities.Registration.IServiceProvider _serviceProvider;
    private readonly FeatureFeedbackOptions _featureFeedbackOptions;

    /// <summary>
    /// Filled once in the constructor and only read afterwards.
    /// </summary>
    private readonly Dictionary<FeedbackFeature, IFeatureFeedbackRule> _feedbackRules =
        new Dictionary<FeedbackFeature, IFeatureFeedbackRule>();

    public FeatureFeedbackRuleProvider(Calvelix.Utilities.Registration.IServiceProvider serviceProvider,
        FeatureFeedbackOptions featureFeedbackOptions)
    {
        // Both fields are assigned before CreateRules, which resolves rules through
        // _serviceProvider and reads the options.
        _featureFeedbackOptions = featureFeedbackOptions;
        _serviceProvider = serviceProvider;
        CreateRules();
    }

    public IFeatureFeedbackRule GetRuleForFeature(FeedbackFeature feature)
    {
        // Fallback rules are created per call and not stored, so two calls for an unlisted feature
        // get separate rule instances.
        return _feedbackRules.TryGetValue(feature, out var rule)
            ? rule
            : CreateDefaultRule(feature);
    }

    public static FeedbackFeature CreateFeedbackFeature(string featureName)
    {
        return new FeedbackFeature
        {
            Name = featureName
        };
    }

    private void CreateRules()
    {
        var webProtectionFeature = CreateFeedbackFeature("WebProtection");
        var webCamFeature = CreateFeedbackFeature("WebcamProtection");
        var realtimeFeature = CreateFeedbackFeature("RealtimeProtection");
        var scheduledScanFeature = CreateFeedbackFeature("ScheduledScan");

        // The query is lazy; the rules are resolved only when ToArray runs below.
        var antivirusRules =
            FeedbackFeatureNames.Antivirus.AllFeatures
                .Select(featureName =>
                {
                    var feedbackFeature = CreateFeedbackFeature(featureName);
                    // Each antivirus feature uses IntervalPerFeatures, while the default rules use
                    // IntervalPerFeature.
                    return CreateIntervalPerFeatureRule(
                        feedbackFeature,
                        _featureFeedbackOptions.IntervalPerFeatures);
                })
                .Append(CreateDefaultRule(webProtectionFeature));

        // Dictionary.Add throws ArgumentException if a key equal to an existing one is added, so
        // each feature may be registered only once.
        _feedbackRules.Add(webProtectionFeature, new CompositeFeatureFeedbackRule(antivirusRules.ToArray()));
        _feedbackRules.Add(webCamFeature, CreateDefaultRule(webCamFeature));
        _feedbackRules.Add(realtimeFeature, CreateDefaultRule(realtimeFeature));
        _feedbackRules.Add(scheduledScanFeature, CreateDefaultRule(scheduledScanFeature));
    }

    private IFeatureFeedbackRule CreateDefaultRule(FeedbackFeature feedbackFeature)
    {
        return CreateIntervalPerFeatureRule(feedbackFeature,
            _featureFeedbackOptions.IntervalPerFeature);
    }

    private IFeatureFeedbackRule CreateIntervalPerFeatureRule(FeedbackFeature feedbackFeature,
        TimeSpan interval)
    {
        // Autofac's NamedParameter matches by constructor parameter name, so these strings must
        // match the parameter names of IntervalPerFeatureRule's constructor.
        return _serviceProvider.ResolveAs<IntervalPerFeatureRule, IFeatureFeedbackRule>(
            new NamedParameter("feedbackFeature", feedbackFeature),
            new NamedParameter("interval", interval));
    }
}
