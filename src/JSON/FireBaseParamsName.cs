/// <summary>
/// Holds parameter-key strings as compile-time constants. Several values are shorter than their
/// field names: PARAMS_ILLEGAL_COUNT holds "illegal" and PARAMS_WRONG_COUNT holds "wrong". The text
/// a key carries is therefore the value, not the field name.
/// </summary>
public static class FireBaseParamsName
{
	public const string PARAMS_LEVEL_NAME = "level_name";

	public const string PARAMS_ILLEGAL_COUNT = "illegal";

	public const string PARAMS_WRONG_COUNT = "wrong";

	public const string PARAMS_USE_HINT_COUNT = "use_hint_count";

	public const string PARAMS_USE_BOMB_COUNT = "use_bomb_count";

	public const string PARAMS_PLAY_TEST_MODE = "play_test_mode";

	public const string PARAMS_LEVEL_TEST_GROUP = "level_test_group";

	public const string PARAMS_FROZEN_TEST_GROUP = "frozen_test_group";

	public const string PARAMS_FROZEN_BOMB_TEST_GROUP = "frozen_and bomb_test_group";

	public const string PARAMS_PAGE = "page";

	public const string PARAMS_CLICK_NAME = "click_name";

	public const string PARAMS_LEVEL_INFO = "level_info";

	public const string PARAMS_MODE = "mode";

	public const string PARAMS_INFO = "info";
}
