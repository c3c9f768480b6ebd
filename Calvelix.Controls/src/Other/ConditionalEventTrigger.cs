/*
 * Runs a set of WPF trigger actions on an element when a routed event fires, but only if a
 * condition holds. Triggers are attached to a FrameworkElement through the Triggers attached
 * property, and setting that property subscribes each trigger that has a RoutedEvent to that event
 * on the element. When the event arrives, the trigger takes the element's DataContext and checks
 * its condition. If the condition passes, it wraps its actions in a temporary EventTrigger, adds
 * it to the element, raises a private event to run them and then removes it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace Calvelix.Controls.Other
{
    [System.Windows.Markup.ContentProperty("Actions")]
    public class ConditionalEventTrigger : FrameworkContentElement
    {
        public static readonly DependencyProperty ConditionProperty = DependencyProperty.Register(
            nameof(Condition),
            typeof(object),
            typeof(ConditionalEventTrigger)
        );

        public static readonly DependencyProperty ExpectedValueProperty = DependencyProperty.Register(
            nameof(ExpectedValue),
            typeof(object),
            typeof(ConditionalEventTrigger)
        );

        public static readonly DependencyProperty UseComparisonProperty = DependencyProperty.Register(
            nameof(UseComparison),
            typeof(bool),
            typeof(ConditionalEventTrigger)
        );

        /// <summary>
        /// The callback enumerates the new value as a list of triggers and adds one handler for
        /// each trigger with a non-null RoutedEvent, so triggers without an event are ignored. Each
        /// handler captures its own trigger and the element.
        /// </summary>
        public static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "Triggers",
            typeof(ConditionalEventTriggerCollection),
            typeof(ConditionalEventTrigger),
            new PropertyMetadata
            {
                PropertyChangedCallback = (obj, e) =>
                {
                    var element = (FrameworkElement)obj;

                    foreach (var trigger in (List<ConditionalEventTrigger>)e.NewValue)
                    {
                        if (trigger.RoutedEvent != null)
                        {
                            element.AddHandler(trigger.RoutedEvent, new RoutedEventHandler(delegate (object obj2, RoutedEventArgs e2)
                            {
                                trigger.OnRoutedEvent(element);
                            }));
                        }
                    }
                }
            }
        );

        /// <summary>
        /// Private direct event whose only job is to fire the temporary EventTrigger built in
        /// OnRoutedEvent. Direct routing keeps it on the element itself.
        /// </summary>
        private static readonly RoutedEvent _triggerActionsEvent = EventManager.RegisterRoutedEvent(
            "", RoutingStrategy.Direct,
            typeof(EventHandler),
            typeof(ConditionalEventTrigger)
        );

        public ConditionalEventTrigger()
        {
            Actions = new List<TriggerAction>();
        }

        public RoutedEvent RoutedEvent { get; set; }
        public List<TriggerAction> Actions { get; set; }

        public object Condition
        {
            get { return GetValue(ConditionProperty); }
            set { SetValue(ConditionProperty, value); }
        }
        public object ExpectedValue
        {
            get { return GetValue(ExpectedValueProperty); }
            set { SetValue(ExpectedValueProperty, value); }
        }
        public bool UseComparison
        {
            get { return (bool)GetValue(UseComparisonProperty); }
            set { SetValue(UseComparisonProperty, value); }
        }

        /// <summary>
        /// Without comparison, Condition must read as true, and null counts as not true. With
        /// comparison, two nulls match, and a null Condition against a non-null ExpectedValue
        /// fails. Otherwise Condition.Equals decides, so a boxed int 5 against another int 5
        /// matches, while an int 5 against a long 5 does not.
        /// </summary>
        private bool CanRaiseEvent
        {
            get
            {
                if (!UseComparison && (bool?)Condition == true)
                    return true;

                if (UseComparison && Condition == null && ExpectedValue == null)
                    return true;

                if (UseComparison && Condition == null && ExpectedValue != null)
                    return false;

                if (UseComparison && Condition != null && Condition.Equals(ExpectedValue))
                    return true;

                return false;
            }
        }

        public static ConditionalEventTriggerCollection GetTriggers(DependencyObject obj)
        {
            return (ConditionalEventTriggerCollection)obj.GetValue(TriggersProperty);
        }

        public static void SetTriggers(DependencyObject obj, ConditionalEventTriggerCollection value)
        {
            obj.SetValue(TriggersProperty, value);
        }

        private void OnRoutedEvent(FrameworkElement element)
        {
            // Copying the DataContext lets bindings on Condition and ExpectedValue resolve against
            // the element's data before CanRaiseEvent reads them.
            DataContext = element.DataContext;

            if (CanRaiseEvent)
            {
                var eventTrigger = new EventTrigger { RoutedEvent = _triggerActionsEvent };

                foreach (var action in Actions)
                {
                    eventTrigger.Actions.Add(action);
                }

                element.Triggers.Add(eventTrigger);
                // The finally removes the temporary trigger even if an action throws, so triggers
                // do not pile up on the element across events.
                try
                {
                    element.RaiseEvent(new RoutedEventArgs(_triggerActionsEvent));
                }
                finally
                {
                    element.Triggers.Remove(eventTrigger);
                }
            }
        }
    }
}
