/*
 * Holds the game's shared settings in one static class. Compile-time constants name UI panels,
 * prefab and config paths and audio clips. Mutable static fields hold physics, movement, spawn,
 * slot, reward and notification values. Const strings are copied into callers when compiled, while
 * the static fields are read at run time, so only the static fields can be changed while the game
 * runs.
 */
using UnityEngine;

public static class Config
{
	public const string APPNAME = "Angry Coins";
	/**
	UI PATH
	*/
	public const string UI_MENU = "ui_menu";
	public const string UI_FULL_BAR = "ui_full_bar";
	public const string UI_TOP = "ui_top";
	public const string UI_RIGHT = "ui_right";
	public const string UI_RIGHT_LIST = "ui_rightList";
	public const string UI_RELOAD = "ui_reload";
	public const string UI_ALERT = "ui_alert";
	public const string UI_CONFRIM = "ui_confrim";
	public const string UI_LOADING = "ui_loading";

	/// <summary>
	/// Unlike most panel entries above, these values do not carry the ui_ prefix.
	/// </summary>
	public const string UI_DAILY_BONUS = "ui_daily_bonus";
	public const string SLOT_EFFECT = "slot_effect";
	public const string ITEM_LOST = "item_lost";


	/// <summary>
	/// The value starts with pop_ even though the constant name does not.
	/// </summary>
	public const string LEVEL_UP = "pop_level_up";

	public const string UI_SHOP = "ui_shop";		
	public const string UI_COLLECTION = "ui_collection";
	public const string UI_CODEX = "ui_codex";
	public const string UI_CHECKLIST = "ui_checklist";
	public const string UI_SETTING = "ui_setting";
	public const string UI_HELP = "ui_help";
	public const string UI_POWERSUP = "ui_powersup";
	public const string UI_ABILITY = "ui_ability";
	public const string UI_ABILITY_POP = "ui_ability_pop";
	public const string UI_STARTBUNDLE = "ui_startBundle";
	/// <summary>
	/// A slash-separated folder path, unlike the bare names around it.
	/// </summary>
	public const string BACKGROUND_PATH = "Prefab/General/background";	
	public const string FILE_NAME_BONUS = "bonus";
	public const string FILE_PATH_CONFIG = "Config";

	/**
	AUDIOS PATH
	*/
	public const string AUDIO_MAIN1 = "0726-BGM_music_01";
	/// <summary>
	/// Several values contain spaces or hyphens, for example "19_item front"; they are plain
	/// literals and must match character for character whatever they are compared with.
	/// </summary>
	public const string AUDIO_MAIN2 = "0726-BGM_music_02";
	public const string AUDIO_CLICK = "1_Click";
	public const string AUDIO_CLOSE = "2_close";
	public const string AUDIO_GOT_COIN = "3_coin_collect";
	public const string AUDIO_SLOT_SPINNING = "4_slot_spinning";
	public const string AUDIO_SLOT_STOP = "5_slot_stop";
	public const string AUDIO_SLOT_COINS = "6_coin_collect_many";
	public const string AUDIO_SLOT_ITEM = "7_item_win";
	public const string AUDIO_SLOT_777 = "8_777_bigwin";
	public const string AUDIO_WALL_UP = "9_wallup";
	public const string AUDIO_SHOOT = "10_Shoot_1";
	public const string AUDIO_SPIN = "11_Spin";
	public const string AUDIO_FALL_COIN = "12_coin_reward";
	public const string AUDIO_LEVELUP = "13_levelup";
	public const string AUDIO_LOST_COIN = "14_coin_lost";
	public const string AUDIO_GOT_ITEM = "19_item front";
	public const string AUDIO_LOST_ITEM = "20_item side";
	public const string AUDIO_FULL_POINT = "24_full point";
	public const string AUDIO_JACKPOT_SPIN = "25_Jackpot spin";
	public const string AUDIO_5_COINS = "26_5-coins";
	public const string AUDIO_10_COINS = "27_10-coins";
	public const string AUDIO_25_COINS = "28_25-coins";
	public const string AUDIO_BOOM = "35_boom";
	public const string AUDIO_ABILITY_LEVEL = "36_levelup ability";
	public const string AUDIO_PURCHASE_SUCCESS = "37_Purchase successful";
	public const string AUDIO_MONSTER_DEAD_123 = "38_Monster1-3_death";
	public const string AUDIO_MONSTER_HIT_45 = "39_Monster4 5_hit";
	public const string AUDIO_MONSTER_DEAD_45 = "40_Monster4 5_death";
	public const string AUDIO_MONSTER_HIT_67 = "41_Monster6 7_hit";
	public const string AUDIO_MONSTER_DEAD_67 = "42_Monster6 7_death";
	public const string AUDIO_MONSTER_HIT_910 = "43_Monster9 10_hit";
	public const string AUDIO_MONSTER_DEAD_910 = "44_Monster9 10_death";
	public const string AUDIO_MONSTER_HIT_811 = "45_Monster8 11_hit";
	public const string AUDIO_MONSTER_DEAD_811 = "46_Monster8 11_death";
	public const string AUDIO_BOSS_HIT = "47_Monster12-14_hit";
	public const string AUDIO_BOSS_DEAD = "48_Monster12-14_death";
	public const string AUDIO_JACKPOT_WOMAN_DROP = "49_Womandrop";
	public const string AUDIO_WOMAN_CLICK = "50_WomanClick";
	public const string AUDIO_BOSS_Music = "51_bossbattle";

	/// <summary>
	/// A mutable static: any assignment changes it for every later reader.
	/// </summary>
	public static float COIN_DROP_HEIGH = -0.4f;


	/// <summary>
	/// The three wall vectors differ only in Y: 0.8 for max, 0.25 for min and -3 for idle, so idle
	/// lies well below both ends of the moving range. Vector3 is a struct, so readers get a copy,
	/// but these fields are not readonly and can be reassigned for everyone.
	/// </summary>
	public static Vector3 WALL_MOVE_MAX = new Vector3(0,0.8f,0);
	public static Vector3 WALL_MOVE_MIN = new Vector3(0,0.25f,0);
	public static Vector3 WALL_MOVE_IDLE = new Vector3(0,-3,0);
	public static float WALL_MOVE_TIME = 1.5f;

	/// <summary>
	/// Both pusher vectors share x 0 and y 1.34 and differ only in z. The one named MIN has z 1.2
	/// and the one named MAX has z 0.4, so MIN holds the larger z.
	/// </summary>
	public static Vector3 PUSHER_MOVE_MIN = new Vector3(0,1.34f,1.2f);
	public static Vector3 PUSHER_MOVE_MAX = new Vector3(0,1.34f,0.4f);
	
	public static float PUSHER_MOVE_FULL = 2;
	public static float PUSHER_VELOCITY = 0.3f;
	public static float PUSHER_MOVE_TIME = 2f;
	public static float PUSHER_MOVE_FULL_TIME = 3f;

	public static int WALL_TIME = 20;

	public static float PUSHER_SKOCK_TIME = 1;
	public static float PUSHER_SHOCK_ANGLE = -8;

	public static float PUSHER_GET_RANGE = -5;

	public static float BELT_VELOCITY = 1.2f;
	public static Vector3 BELT_INIT_POSITION = new Vector3(-5.1f, 2.82f, 3.95f);
	public static int ARENA_MONSTER_NUMBER = 10;
	public static float ARENA_MONSTER_CREATE_VELOCITY = 1.2f;
	/// <summary>
	/// Both arena create values start at 1.2 but are separate fields, so assigning one leaves the
	/// other unchanged.
	/// </summary>
	public static float ARENA_CURRENT_MONSTER_CREATE_VELOCITY = 1.2f;
	public static float BOSS_MOVING_VELOCITY = 1.0f;
	public static int MONSTER_IDLE_TIMES = 1;
	public static float MONSTER_IDLE_WAIT_TIME = 2.5f;
	public static float BOSS_MONSTER_HESITATE_WAIT_TIME = 0.2f;
	public static float BOSS_DISAPPEAR_TIME = 3f;
	public static int MAX_FREE_BOSS_FIGHT_EVERYDAY = 2;
	public static float BULLET_VELOCITY = 1;
	public static float RULLET_TIME = 0.1f;
	public static int MAX_BULLET_COUNT = 4;
	public static int NEWBIE_PROTECT_LEVEL = 7;
	public static int NEWBIE_CIRCLE = 10;

	/// <summary>
	/// Each 777 setting pairs a base with a step; the full-777 pair (0.02 and 0.003) is smaller
	/// than the plain pair (0.1 and 0.05).
	/// </summary>
	public static float SLOT_777_BASE_RATE = 0.1f;
	public static float SLOT_FULL_777_BASE_RATE = 0.02f;
	public static float SLOT_777_ADD_STEP = 0.05f;
	public static float SLOT_FULL_777_ADD_STEP = 0.003f;
	
	/// <summary>
	/// Intervals rise from 45 (online) to 360 (offline) to 1800 (leave), and the offline cap of 50
	/// is below the general cap of 80.
	/// </summary>
	public static int COIN_ONLINE_INTERVAL = 45;
	public static int COIN_OFFLINE_INTERVAL = 360;
	public static int COIN_LEAVE_INTERVAL = 1800;
	public static int COIN_MAX_PROVIDE = 80;
	public static int COIN_OFFLINE_MAX_PROVIDE = 50;
	public static int MAX_FULL = 100;
	public static int MAX_NEWER_HELP_TIMES = 1;
	public static int MAX_NEWER_HELP_LEVEL = 5;

	public static string RATE_US_URL = "https://play.google.com/store/apps/details?id=com.renlavik.CoinBlast&feature";
	public static int RATE_US_REWARD_COINS = 50;

	public static float MINI_GAME_MONSTER_SPEED = 20f;
	public static float MINI_GAME_COIN_SPEED = 10f;
	
	//金币
	public static float COIN_MASS = 6000;
	public static float COIN_DRAG = 0.7f;
	public static float COIN_ANGULARDRAG = 0;
	//藏品
	public static float COLLECTION_MASS = 5000;
	/// <summary>
	/// Uses the same drag of 0.7 and zero angular drag as the coin block; only the mass differs,
	/// 5000 here against 6000 for coins.
	/// </summary>
	public static float COLLECTION_DRAG = 0.7f;
	public static float COLLECTION_ANGULARDRAG = 0;

	public static string NOTIFY_TIP1 = "50 FREE Coins for you! Play Monster Bash!";
	public static string NOTIFY_TIP2 = "Hurry back! Your 50 FREE Coins are ready!";
	public static string NOTIFY_TIP3 = "Your FREE Bonus is ready! Come play now!";
	/// <summary>
	/// Holds the same text as NOTIFY_TIP3, so choosing between the two makes no visible difference.
	/// </summary>
	public static string NOTIFY_TIP4 = "Your FREE Bonus is ready! Come play now!";
	public static string AdmobPID = "YOUR_ADMOB_PUBLISHER_ID";
	public static string CbAppId = "YOUR_CHARTBOOST_APP_ID";
	public static string CbAppSign = "YOUR_CHARTBOOST_APP_SIGNATURE";
	
	public static string RATE_URL = string.Empty;
}
