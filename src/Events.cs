/**
 * 事件集合
 */
public class Events
{
    //游戏开始
    public const string GAME_START = "game_start";
    //游戏暂停
    public const string Game_PAUSE = "game_pause";
    //游戏继续
    public const string GAME_CONTINUE = "game_continue";

    //付费插槽评价
    public const string SLOT_EFFECT = "slot_effect";
    //付费插槽
    public const string SLOT_ITEM = "slot_item";
    //付费插槽777
    public const string SLOT_777 = "slot_777";
    //金币获取
    public const string GOT_COIN = "got_coin";
    //道具获取
    public const string GOT_ITEM = "got_item";
    //失去道具
    public const string LOSE_ITEM = "lose_item";
    //存储道具
    public const string SAVE_ITEM = "save_item";
    //掉落道具
    public const string DROP_ITEM = "drop_item";
    //游戏中大奖版上升
    public const string WALL_UP = "wall_up";

    //增加金币
    public const string ADD_COIN = "add_coin";
    //增加道具
    public const string ADD_ITEM = "add_item";
    //增加上浮时间
    public const string ADD_WALL_TIME = "add_wall_time";
    //增加插槽时间
    public const string ADD_777_TIME = "add_777_time";
    //创建道具
    public const string CREATE_ITEM = "create_item";
    //jackpot完成
    public const string JACKPOT_COMPLETE = "jackpot_complete";
    //每日转盘
    public const string DAILY_FORTUNE = "daily_fortune";
    //每日任务完成
    public const string DAILY_FORTUNE_COMPLETE = "daily_fortune_complete";
    //界面上jackpot的金币
    public const string JACKPOT_COINS = "jackpot_coins";
    //更新玩家信息
    public const string UPDATE_USER_INFO = "update_user_info";

    //设置响乐开关
    public const string SET_MUSIC = "set_music";
    //设置音效开关
    public const string SET_SOUND = "set_sound";
    //技能使用
    public const string USE_SKILL = "use_skill";
    //通知：一般
    public const string NOTIFY_NORMAL = "notify_normal";
    //通知：检查完成
    public const string NOTIFY_CHECK = "notify_check";
    //通知：提升
    public const string NOTIFY_TIPS = "notify_tips";
    //保存玩家数据
    public const string SAVE_USER_DATA = "save_user_data";
    //解锁怪物
    public const string UNLOCK_MONSTER = "unlock_monster";
    //解锁所有怪物（花钱）
    public static string UNLOCK_MONSTER_BY_CASH = "unlock_monster_by_cash";
    //加金币动画效果
    public const string ADD_COIN_ANIM = "add_coin_anim";
    //提升等级
    public const string ADD_LEVEL = "add_level";
    //boss 来临
    public const string BOSS_COMING = "boss_coming";
    //boss 消失了
    public const string BOSS_DISAPPEARED = "boss_disappeared";
    //钟表掉落
    public const string CLOCK_DROP = "clock_drop";
    //技能提升了
    public const string ABILITY_LEVELUP = "ability_levelup";
    //击杀Boss
    public const string KILL_BOSS = "kill_boss";
    //boss 战斗
    public const string BOSS_FIGHT = "boss_fight";
    //新手指导完成
    public const string TUTORIAL_COMPLETE = "tutorial_complete";

    //封面消失
    public const string COVER_DISAPPEAR = "cover_disappear";
    //退出app
    public const string EXIT_APP = "exit_app";
}
