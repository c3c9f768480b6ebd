/*
 * Declares a typed observable stream for each reference-type message type T.
 */
using Caliburn.Micro;

namespace Calvelix.Messaging.Reactive;

public interface IEventsObserver
{
    IObservable<T> Observe<T>()
        where T : class;
}
