/*
 * Names the source a scene or dialog came from, with an optional parent that builds a chain of
 * origins.
 */
using UnityEngine;

public class MessageTracking : DataSource {

    public MessageTracking Parent;
    public string Name;

    public MessageTracking(string name = null, MessageTracking parent = null) {
        Name = name;
        Parent = parent;
    }
}
