/*
 * A process-wide registry that hands out one shared instance per event type, so publishers and
 * subscribers asking for the same T reach the same handler lists.
 */
using System;
using System.Collections.Generic;

public class EventService {
    private readonly Dictionary<Type, EventBase> _eventBases=new Dictionary<Type, EventBase>();
    private static readonly EventService _instance = new EventService();

    private EventService() {
    }

    public static EventService Instance {
        get {
            return _instance;
        }
    }

    public T GetEvent<T>() where T : EventBase {
        Type type = typeof(T);
        if (!_eventBases.ContainsKey(type)) {
            // Created on first request, so T needs a public parameterless constructor.
            T t = Activator.CreateInstance<T>();
            _eventBases.Add(type, t);
        }
        return (T)_eventBases[type];
    }

    public void ClearAll() {
        foreach (var temp in _eventBases.Values) {
            temp.Clear();
        }
        _eventBases.Clear();
    }
}
