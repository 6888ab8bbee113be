/// <summary>
/// Three states, with Normal as 0 and therefore the default.
/// </summary>
public enum SkuStateType
{
	Normal,
	Hot,
	Best
}
