/*
 * Maps each event type to a list of listeners, each given as a method name plus an object, or a
 * Type for static methods. Dispatch looks up each method by reflection and invokes it with the
 * event. Removal only nulls list slots, and the next dispatch of that type compacts the list.
 * Because of this, listeners can add or remove entries while a dispatch loop walks the same list.
 * Dispose empties the dispatcher and drops its dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class AppEventDispatcher : IDisposable
{
    /// <summary>
    /// A listener entry. For a static listener, context holds the Type that declares the method;
    /// otherwise it holds the instance the method is called on.
    /// </summary>
    protected class ListenerContext
    {
        public string method;
        public object context;
        public bool isStatic;

        public bool Equals(string otherMethod, object otherContext, bool otherIsStatic)
        {
            // Contexts are compared by reference, and method names must match under
            // string.Compare.
            return context == otherContext && isStatic == otherIsStatic &&
                0 == string.Compare(method, otherMethod);
        }
    }

    /// <summary>
    /// Lists can hold null slots left by RemoveEventListener until DispatchEvent compacts them.
    /// </summary>
    protected Dictionary<AppEventType, List<ListenerContext>> eventListners;

    protected readonly BindingFlags bindingFlags;

    public AppEventDispatcher(string name)
    {
        Name = name;
        // IgnoreCase lets the method-name lookup ignore case, and NonPublic lets private handler
        // methods be found.
        bindingFlags = BindingFlags.IgnoreCase | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;

        eventListners = new Dictionary<AppEventType, List<ListenerContext>>();
    }

    public string Name { get; protected set; }

    ~AppEventDispatcher()
    {
        Dispose(false);
    }

    public void AddEventListener(AppEventType type, string method, object context, bool isStatic = false)
    {
        // A disposed dispatcher has no dictionary; adding a listener creates a new one.
        if (eventListners == null)
        {
            eventListners = new Dictionary<AppEventType, List<ListenerContext>>();
        }

        List<ListenerContext> contextList;
        if (eventListners.TryGetValue(type, out contextList))
        {
            // A second registration with the same method, context and static flag is ignored, so a
            // handler is invoked at most once per dispatch.
            if (!contextList.Exists(x => x != null && x.Equals(method, context, isStatic)))
            {
                contextList.Add(new ListenerContext {
                    method = method,
                    context = context,
                    isStatic = isStatic,
                });
            }
        }
        else
        {
            eventListners[type] = new List<ListenerContext> {
                  new ListenerContext {
                  method = method,
                  context = context,
                  isStatic = isStatic   }
            };
        }
    }

    /// <summary>
    /// With a method name, only the first matching entry is removed. With no method name, every
    /// entry of that type is removed, whatever the context.
    /// </summary>
    public void RemoveEventListener(AppEventType type, string method = null, object context = null, bool isStatic = false)
    {
        if (eventListners == null)
        {
            return;
        }

        List<ListenerContext> contextList;
        if (eventListners.TryGetValue(type, out contextList))
        {
            if (method != null)
            {
                int index = contextList.FindIndex(x => x != null && x.Equals(method, context, isStatic));
                if (index >= 0)
                {
                    // Setting the slot to null instead of removing it keeps positions stable while
                    // a dispatch loop may be indexing this list.
                    contextList[index] = null;
                }
            }
            else
            {
                int count = contextList.Count;
                for (int i = 0; i < count; i++)
                {
                    contextList[i] = null;
                }
            }
        }
    }

    public void RemoveAllEventListeners()
    {
        if (eventListners == null)
        {
            return;
        }

        // Nulls each list's slots before the dictionary is cleared, so a dispatch loop still
        // holding one of these lists sees no listeners.
        foreach (KeyValuePair<AppEventType, List<ListenerContext>> kvp in eventListners)
        {
            RemoveEventListener(kvp.Key);
        }

        eventListners.Clear();
    }

    public void DispatchEvent<T>(T evt) where T : AppEvent
    {
        AppEventType type = evt.Type;

        List<ListenerContext> contextList;
        // A type with no registered list dispatches to nobody.
        if (eventListners.TryGetValue(type, out contextList))
        {
            int writeIndex = 0;
            int readIndex;
            // len is fixed here, so listeners appended during this dispatch are not invoked until
            // the next one.
            int len = contextList.Count;

            for (readIndex = 0; readIndex < len; readIndex++)
            {
                ListenerContext contextListener = contextList[readIndex];
                if (contextListener != null)
                {
                    // Compacts while iterating. For example, with [A, null, B], A stays at 0, the
                    // null is skipped, and B moves to slot 1 while slot 2 becomes null.
                    if (writeIndex != readIndex)
                    {
                        contextList[writeIndex] = contextListener;
                        contextList[readIndex] = null;
                    }

                    Type classType;

                    if (contextListener.isStatic)
                    {
                        classType = contextListener.context as Type;
                    }
                    else
                    {
                        // The method is resolved again on every dispatch, from the instance's
                        // runtime type.
                        classType = contextListener.context.GetType();
                    }

                    MethodInfo methodInfo = classType.GetMethod(contextListener.method, bindingFlags);

                    // The event is the only argument, so the handler must take exactly one
                    // parameter that can accept the event's runtime type.
                    methodInfo.Invoke(contextListener.isStatic ? null : contextListener.context, new object[] { evt });

                    writeIndex++;

                    if (evt.StopsImmediatePropagation)
                    {
                        // Returning early skips the compaction below; any gaps remain until a
                        // later dispatch runs to the end.
                        return;
                    }
                }
            }

            if (writeIndex != readIndex)
            {
                // Count is read again so that entries appended during dispatch are shifted down
                // too. Continuing the example, read = 3 and write = 2, so RemoveRange(2, 1) leaves
                // [A, B].
                len = contextList.Count;
                while (readIndex < len)
                {
                    contextList[writeIndex++] = contextList[readIndex++];
                }

                contextList.RemoveRange(writeIndex, len - writeIndex);
            }
        }
    }

    public void DispatchEvent<T>(AppEventType type, T data)
    {
        // Wraps a single value in AppEvent<T>, and handlers receive that object.
        DispatchEvent(new AppEvent<T>(type, data));
    }

    public void DispatchEvent(AppEventType type)
    {
        DispatchEvent(new AppEvent(type));
    }

    /// <summary>
    /// Dispatch event with two arguments.
    /// </summary>
    public void DispatchEvent<T, U>(AppEventType type, T first, U second)
    {
        DispatchEvent(new AppEvent<T, U>(type, first, second));
    }

    /// <summary>
    /// Dispatch event with three arguments.
    /// </summary>
    public void DispatchEvent<T, U, X>(AppEventType type, T first, U second, X third)
    {
        DispatchEvent(new AppEvent<T, U, X>(type, first, second, third));
    }


    #region IDisposable implementation

    bool disposed = false;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// An explicit Dispose also nulls every listener slot; the finalizer path only drops the
    /// dictionary. The disposed flag makes any later call do nothing.
    /// </summary>
    public void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        if (disposing)
        {
            RemoveAllEventListeners();
        }

        eventListners = null;

        disposed = true;
    }

    #endregion
}
