/*
 * Stores callbacks and runs them when an event is published. EventBase keeps parameterless Action
 * handlers, and EventBaseArg<T> keeps a separate list of Action<T> handlers that get a payload.
 * Each list is created on first subscription, so Publish, Unsubscribe and Clear do nothing before
 * then.
 */
using System;
using System.Collections.Generic;

//基类
public abstract class EventBase
{
    private List<Action> _actions;
    //保护型
    protected EventBase()
    {
    }
    //发布
    public void Publish()
    {
        if (_actions == null) return;
        // Looping over a copy lets a handler subscribe or unsubscribe while publishing without
        // breaking the loop; such changes take effect on the next Publish.
        foreach (var temp in _actions.ToArray())
        {
            temp();
        }
    }

    //订阅
    public void Subscribe(Action action)
    {
        if (_actions == null)
        {
            _actions = new List<Action>();
        }
        // Delegate equality makes a repeat subscription of the same method on the same target a
        // no-op, so each handler runs once per Publish.
        if (!_actions.Contains(action))
        {
            _actions.Add(action);
        }
    }

    //移除订阅
    public void Unsubscribe(Action action)
    {
        if (_actions == null) return;
        if (_actions.Contains(action))
        {
            _actions.Remove(action);
        }
    }

    public void Clear()
    {
        if (_actions == null) return;
        _actions.Clear();
    }
}

public abstract class EventBaseArg<T> : EventBase
{
    private List<Action<T>> _actions;
    protected EventBaseArg() { }
    //发布
    public void Publish(T payload)
    {
        if (_actions == null) return;
        foreach (var temp in _actions.ToArray())
        {
            temp(payload);
        }
    }
    //订阅
    public void Subscribe(Action<T> action)
    {
        if (_actions == null)
        {
            _actions = new List<Action<T>>();
        }
        if (!_actions.Contains(action))
        {
            _actions.Add(action);
        }
    }
    //移除订阅
    public void Unsubscribe(Action<T> action)
    {
        if (_actions == null) return;
        if (_actions.Contains(action))
        {
            _actions.Remove(action);
        }
    }
    //清空订阅
    public new void Clear()
    {
        if (_actions == null) return;
        _actions.Clear();
        base.Clear();
    }
}
