/// <summary>
/// Two values, VideoReward as 0 and Welcomback as 1, in declaration order.
/// </summary>
public enum FreeCoinsType
{
	VideoReward,
	Welcomback
}
