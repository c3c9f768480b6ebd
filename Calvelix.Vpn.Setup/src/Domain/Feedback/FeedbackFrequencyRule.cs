/*
 * Pairs a minimum repeat interval with a boolean callback and collects such pairs in a list;
 * nothing here runs the callback or compares times.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.Domain.Feedback
{
    public class FeedbackFrequencyRule
    {
        public FeedbackFrequencyRule(TimeSpan earliestRepeat, Func<bool> rule)
        {
            EarliestRepeat = earliestRepeat;
            Rule = rule;
        }
        
        public TimeSpan EarliestRepeat { get; }
        public Func<bool> Rule { get; }
    }
    
    public class FeedbackFrequencyRules
    {
        public List<FeedbackFrequencyRule> Rules { get; set; } = new List<FeedbackFrequencyRule>();
    }
}
