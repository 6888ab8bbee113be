/// <summary>
/// Coin is 0, so an unset LandingRewardType field reads as Coin.
/// </summary>
public enum LandingRewardType
{
	Coin,
	Bomb
}
