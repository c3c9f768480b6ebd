/*
 * Runs a supplied action when the object is disposed, building on Autofac's Disposable base class.
 */
using System;
using Autofac.Util;

namespace Calvelix.Utilities.Disposables;

public class DisposableAction : Disposable
{
    private readonly Action _action;

    public DisposableAction(Action action)
    {
        _action = action;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        
        // The action runs only on an explicit dispose (disposing true), not on a finalizer path.
        if (disposing)
        {
            _action.Invoke();
        }
    }
}
