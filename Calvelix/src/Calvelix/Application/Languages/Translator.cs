/*
 * Hands out Translation objects and keeps every one it creates. On a LanguageChanged event it
 * calls Translate on each, so all their texts follow the new culture. It subscribes itself to the
 * aggregator on construction, handling events on the publishing thread, and unsubscribes on
 * Dispose. Translations are only ever added to the bag.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Application.Languages
{
    public class Translator : IHandle<LanguageChanged>, IDisposable
    {
        private readonly ConcurrentBag<Translation> _translations = new();
        private readonly IEventAggregator _eventAggregator;

        public Translator(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.SubscribeOnPublishedThread(this);
        }

        public ITranslation GetTranslation(string translationKey, params object[] args)
        {
            var translation = new Translation(translationKey, args);
            _translations.Add(translation);
            return translation;
        }

        public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
        {
            // Iterates over a snapshot so that translations created during the loop cannot disturb
            // it.
            foreach (var translation in _translations.ToArray())
            {
                translation.Translate();
            }

            return Task.CompletedTask;
        }

        public void Dispose() => _eventAggregator.Unsubscribe(this);
    }
}
