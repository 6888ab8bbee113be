/*
 * Event objects that carry an event type, a stop flag and zero to three typed payload values. The
 * dispatcher reads Type to choose a listener list and checks StopsImmediatePropagation after each
 * listener it invokes.
 */
using System;

public class AppEvent
{
    public AppEvent(AppEventType type)
    {
        Type = type;
    }

    public AppEventType Type { get; protected set; }

    public bool StopsImmediatePropagation { get; private set; }

    /// <summary>
    /// A listener calls this to make the dispatcher skip the remaining listeners for this event;
    /// nothing clears the flag afterwards.
    /// </summary>
    public void StopImmediatePropagation()
    {
        StopsImmediatePropagation = true;
    }
}

public class AppEvent<T> : AppEvent
{
    /// <summary>
    /// When data is omitted, Data holds default(T), for example null or 0.
    /// </summary>
    public AppEvent(AppEventType type, T data=default(T)) : base(type)
    {
        Data = data;
    }

    public T Data { get; protected set; }
}

public class AppEvent<T, U> : AppEvent
{
    public AppEvent(AppEventType type, T first, U second) : base(type)
    {
        First = first;
        Second = second;
    }

    public T First { get; protected set; }

    public U Second { get; protected set; }
}

public class AppEvent<T, U, X> : AppEvent
{
    public AppEvent(AppEventType type, T first, U second, X third) : base(type)
    {
        First = first;
        Second = second;
        Third = third;
    }

    public T First { get; protected set; }

    public U Second { get; protected set; }

    public X Third { get; protected set; }
}
