/// <summary>
/// Typed dialog whose Initialize casts the context to T, leaving it null if the type does not
/// match; DidClose drops it.
/// </summary>
public abstract class DialogBase<T> : DialogBase where T : DialogContext {
	protected T dialogContext;

	public override void Initialize(DialogContext context) {
		dialogContext = context as T;
		base.Initialize (context);
	}

	protected override void DidClose ()
	{
		base.DidClose ();
		dialogContext = null;
	}
}
