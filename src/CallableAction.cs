/*
 * Adapts an Action to ICallable: Call ignores arguments, runs any non-null action, returns null.
 */
using System;
using Boo.Lang;

internal class CallableAction : ICallable
{
    private readonly Action _action;

    public CallableAction(Action action)
    {
        _action = action;
    }

    public object Call(object[] args)
    {
        if (_action != null) _action();
        return null;
    }
}
