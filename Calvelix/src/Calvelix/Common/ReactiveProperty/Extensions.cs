/*
 * Adds ReactiveProperty helpers for forcing a validity check on a property and for building an
 * async command whose enablement follows an observable of booleans.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Reactive.Bindings;
using Reactive.Bindings.Disposables;
using Reactive.Bindings.Extensions;

namespace Calvelix.Common.ReactiveProperty
{
    public static class Extensions
    {
        public static bool Validate<T>(this IReactiveProperty<T> property)
        {
            // Pushes the current value out again even though it is unchanged, so HasErrors
            // reflects it before being read.
            property.ForceNotify();
            return !property.HasErrors;
        }

        public static AsyncRelayCommand ToAsyncRelayCommand(this IObservable<bool> canExecuteSource, Func<Task> action, CompositeDisposable compositeDisposable)
        {
            var canExecute = canExecuteSource.ToReadOnlyReactivePropertySlim(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(compositeDisposable);
            var command = new AsyncRelayCommand(action, () => canExecute.Value);
            // Because of DistinctUntilChanged, a source emitting true, true, false raises
            // NotifyCanExecuteChanged twice, not three times, and both subscriptions end when
            // compositeDisposable is disposed.
            canExecute.PropertyChangedAsObservable().Subscribe(a => command.NotifyCanExecuteChanged()).AddTo(compositeDisposable);
            return command;
        }
    }
}
