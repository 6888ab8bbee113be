using UnityEngine;

public class DialogContext {

	/// <summary>
	/// With no argument, From stays null.
	/// </summary>
	public DialogContext(MessageTracking from = null) {
		From = from;
	}

	public DialogContext(string from){
		// Wraps the plain name in a MessageTracking with no parent.
		From =  new MessageTracking { Name = from };
	}

	/// <summary>
	/// This dialog is coming from.
	/// It may be null.
	/// </summary>
	/// <value>From.</value>
	public MessageTracking From { get; protected set; }

	/// <summary>
	/// Sets the name of the from.
	/// </summary>
	/// <param name="from">message tracking.</param>
	public void SetFrom(MessageTracking from) {
        From = from;

	}
}
