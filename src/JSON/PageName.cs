/// <summary>
/// Maps a Story value to its page name; any story not listed falls back to "home_page".
/// </summary>
public static class PageName
{
	public static string GetPageNameByStory(Story story)
	{
		switch (story)
		{
			case Story.uniform:
				return "side_story";
			case Story.challenge:
				return "daily_game_page";
			case Story.stickman:
				return "game_page";
			default:
				return "home_page";
		}
	}
}
