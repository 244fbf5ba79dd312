using System;
using System.Collections.Generic;
using UnityEngine.Events;
 
[Serializable]
public class EventList<T> : List<T>
{
    /// <summary>
    /// Not serialized, so it can be null after deserialization; AddListener recreates it, and Add and
    /// RemoveAddListeners skip it until then.
    /// </summary>
    [NonSerialized]
    private UnityEvent AddEvent = new UnityEvent();
    public void AddListener(UnityAction action)
    {
        if (AddEvent == null)
            AddEvent = new UnityEvent();
        AddEvent.AddListener(action);
    }

    public void RemoveAddListeners()
    {
        if (AddEvent != null)
            AddEvent.RemoveAllListeners();
    }

    /// <summary>
    /// Hides List.Add, so calls through a List&lt;T&gt; reference raise no event.
    /// </summary>
    public new void Add(T item)
    {
        base.Add(item);
        if (AddEvent != null)
            AddEvent.Invoke();
    }
}
