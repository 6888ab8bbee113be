using UnityEngine;

public class SceneContext {
    public SceneContext(string name, string buildName = null, MessageTracking messageTracking = null) {
		Name = name;
        // A null or empty buildName falls back to Name. For example, new SceneContext("Menu")
        // gives a BuildName of "Menu".
        if (string.IsNullOrEmpty(buildName)) {
            BuildName = Name;
        }
        else {
            BuildName = buildName;
        }
        // A null messageTracking leaves MessageTracking null.
        if (messageTracking != null) {
            this.MessageTracking = messageTracking;
        }
	}

    /// <summary>
    /// The scene name you're going to enter.
    /// </summary>
    /// <value>The name.</value>
	public string Name {
		get;
		protected set;
	}

    /// <summary>
    /// The name is the name in build setting. Which is registered in unity.
    /// </summary>
    /// <value>The name of the build.</value>
    public string BuildName {
        get;
        protected set;
    }

    public MessageTracking MessageTracking {
        get;
        protected set;
    }
}
