using UnityEngine;
using UnityEngine.UI;

public class RateUsDialogContext : DialogContext
{
	/// <summary>
	/// Key defaults to null, and from is passed through to DialogContext.
	/// </summary>
	public RateUsDialogContext(string key = null, MessageTracking from = null) : base(from)
	{
		this.Key = key;
	}
	public string Key{get; private set;}
}
