/*
 * Aims and fires bullets for a shooting game and returns spent bullets to a resource pool,
 * alongside plain data holders for game config and the saved user profile, and a set of small view
 * components. Weapon builds or reuses a bullet through ResourceLoader, aims it from the tap
 * position, and keeps it in bulletList so pause, resume and collider changes reach every bullet in
 * flight. When a bullet leaves range or hits, DestroyBullet removes it from the list and pushes it
 * back to ResourceLoader. UserVO sets up a new player's defaults, and its lookups read items,
 * powerups, abilities and kill records. The view classes mostly show a cached effect, animate it
 * with iTween, and push it back to the cache on a timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#region Weapon export files
/// <summary>
/// Fire and DestroyBullet call fireDel and bulletOutDel directly, so both must be assigned before a
/// non-"magic" bullet is fired or lost.
/// </summary>
public class Weapon : UBehaviour
{

    /// <summary>
    /// Bullets that are still in flight; entries whose GameObject was destroyed compare equal to
    /// null, and Play and Pause prune them.
    /// </summary>
    public  IList<GameObject> bulletList;

    public delegate void BulletOutRangeDelegate();

    /// <summary>
    /// Raised when a non-"magic" bullet leaves range without a hit.
    /// </summary>
    public BulletOutRangeDelegate bulletOutDel;

    public delegate void FireDelegate();

    /// <summary>
    /// Raised once per player shot, after the bullet is launched; the extra "magic" bullets do not
    /// raise it.
    /// </summary>
    public FireDelegate fireDel;

    /// <summary>
    /// Static, so every Weapon shares one speed; Fire copies it onto each bullet it launches.
    /// </summary>
    public static float ArrowSpeed;

    /// <summary>
    /// Scale applied to each new bullet's initial collider size; 1.0 leaves the size unchanged.
    /// </summary>
    private float bulletColliderParam = 1.0f;

    /// <summary>
    /// Fire reads ArrowSpeed as it stands, so Init must run before firing for bullets to use the
    /// current ability speed.
    /// </summary>
    public void Init()
    {
        if (bulletList == null)
        {
            bulletList = new List<GameObject>();
        }

        ArrowSpeed = SpecialAbility.Instance.GetNewArrowSpeed();
    }

    /// <summary>
    /// The resource path is built from the name, so "magic" loads "Prefab/Bullet/bullet_magic".
    /// </summary>
    private GameObject CreateBullet(string bulletName)
    {
        return ResourceLoader.Instance.Get("Prefab/Bullet/bullet_" + bulletName, true);
    }

    public void Play()
    {
        // A destroyed entry is removed and i is stepped back so the element that slides into slot
        // i is not skipped: with [a, null, b], removing at i=1 leaves [a, b], and the loop carries
        // on with b at index 1.
        for (int i = 0; i < bulletList.Count; i++)
        {
            GameObject bullet = bulletList[i];
            if (bullet != null)
            {
                bullet.GetComponent<BulletView>().Play();
            }
            else
            {
                bulletList.Remove(bullet);
                i--;
            }
        }
    }

    public void Pause()
    {
        // Uses the same pruning as Play, so the loop stays in step with the shrinking list.
        for (int i = 0; i < bulletList.Count; i++)
        {
            GameObject bullet = bulletList[i];
            if (bullet != null)
            {
                bullet.GetComponent<BulletView>().Pause();
            }
            else
            {
                bulletList.Remove(bullet);
                i--;
            }
        }
    }

    /// <summary>
    /// The bullet name is the user's current bullet id as text, so currentBullet 1 loads
    /// "bullet_1".
    /// </summary>
    public void Fire(Vector2 position)
    {
        Fire(position, Global.UserData.currentBullet.ToString());
    }

    /// <summary>
    /// Spawns one bullet aimed by the tap's horizontal position, tracks it, and starts it; for a
    /// non-magic shot it may schedule two extra magic bullets and then raises fireDel.
    /// </summary>
    public void Fire(Vector2 position, string bulletName)
    {
        if (bulletList == null)
        {
            bulletList = new List<GameObject>();
        }

        //调整角度
        // The horizontal offset from screen centre, over screen height and scaled by 1.5, gives
        // the yaw in degrees. For example, on a 1000x800 screen a tap at x=900 gives
        // atan(400/800*1.5)=atan(0.75), about 36.9 degrees.
        float angle = Mathf.Atan((position.x - Screen.width / 2) / Screen.height * 1.5f) / Mathf.PI * 180;

        // The object may come back from the pool, so it can already carry a BulletView from an
        // earlier shot.
        GameObject newBulletObj = CreateBullet(bulletName);
        BulletView bulletView = newBulletObj.GetComponent<BulletView>();

        // Only a bullet without a BulletView gets its handler and name set here; a pooled one
        // keeps them. The speed is set on every fire, so a pooled bullet flies at ArrowSpeed too.
        if (bulletView == null)
        {
            bulletView = newBulletObj.AddComponent<BulletView>();
            bulletView.outOfRangeDel += DestroyBullet;
            bulletView.bulletName = bulletName;
        }
        bulletView.bulletSpeed = ArrowSpeed;

        // Horizontal spawn offset in world units, from -0.3 at the left screen edge to +0.3 at the
        // right: on a 1000-wide screen a tap at x=900 gives 400/1000*2*0.3 = 0.24.
        float x = (position.x - Screen.width / 2) / Screen.width * 2 * 0.3f;

        newBulletObj.transform.position = new Vector3(x, 2.26f, -7.12f);
        newBulletObj.transform.rotation = Quaternion.Euler(new Vector3(0, angle, 0));
        // Direction from the spawn point to the fixed point (0, 4, -0.2); a bullet spawned at
        // (0.24, 2.26, -7.12) gets (-0.24, 1.74, 6.92).
        bulletView.targetPosition = new Vector3(0, 4.0f, -0.2f) - bulletView.gameObject.transform.position;
        // The size is rebuilt from initColliderVec on every fire, so a pooled bullet does not
        // carry the scale it had before.
        bulletView.collider.size = bulletView.initColliderVec * bulletColliderParam;

        // The bullet joins the list before it starts, so a later Pause or SetBulletCollider
        // reaches it.
        bulletList.Add(bulletView.gameObject);
        bulletView.Play();

        // The extra bullets from FireInvoke are named "magic" and skip this branch, which keeps
        // each one from scheduling two more and keeps them from raising fireDel.
        if (bulletName != "magic")
        {
            if (Global.UserData.UsingSkill(Powerup.Tripleshots))
            {
                StartCoroutine(FireInvoke(position));
            }
            fireDel();
        }
    }


    /// <summary>
    /// After 0.1 seconds, fires two magic bullets a tenth of the screen width to either side of the
    /// tap: on a 1000-wide screen a tap at x=500 gives shots at 400 and 600.
    /// </summary>
    IEnumerator FireInvoke(Vector2 position)
    {
        yield return new WaitForSeconds(0.1f);
        Fire(position - new Vector2(Screen.width / 10, 0), "magic");
        Fire(position - new Vector2(-Screen.width / 10, 0), "magic");
    }

    /// <summary>
    /// Reached through a bullet's outOfRangeDel with hit false, or through OnBulletTriggerMonster
    /// with hit true; only a missed non-magic bullet raises bulletOutDel.
    /// </summary>
    public void DestroyBullet(BulletView bullet, bool hit)
    {
        if (!hit)
        {
            if (bullet.bulletName != "magic")//不是魔法球输掉，增加输掉子弹
            {
                bulletOutDel();
            }
        }
        bulletList.Remove(bullet.gameObject);
        // The bullet's local position is reset and it is frozen before it goes back to the pool.
        bullet.transform.localPosition = Vector3.zero;
        bullet.Freeze();
        ResourceLoader.Instance.Push(bullet.gameObject);
    }

    /// <summary>
    /// The trigger object is not used; any call counts as a hit, so bulletOutDel is not raised.
    /// </summary>
    public void OnBulletTriggerMonster(GameObject bullet, GameObject trigger)
    {
        DestroyBullet(bullet.GetComponent<BulletView>(), true);
    }

    /// <summary>
    /// Stores the scale for later fires and applies it at once to bullets in flight; null entries
    /// are skipped but left in the list.
    /// </summary>
    public void SetBulletCollider(float param)
    {
        bulletColliderParam = param;

        foreach (GameObject bullet in bulletList)
        {
            if (bullet != null)
            {
                bullet.GetComponent<BulletView>().SetCollider(param);
            }
        }
    }
}
#endregion

#region Vo export files
/// <summary>
/// Pairs a monster's config with its remaining hit points; the model constructor starts currentHp
/// at model.Hp, so Hp 30 gives 30, while the empty constructor leaves both unset.
/// </summary>
public class ArenaMonsterVO
{
    //monster info
    public MonsterVO MonsterModel;
    //have Hp
    public int currentHp;

    public ArenaMonsterVO() { }

    public ArenaMonsterVO(MonsterVO model)
    {
        MonsterModel = model;

        currentHp = model.Hp;
    }
}

public class BonusVO
{
    public int Id;

    public int[] RewardItem;
    public int[] RewardCount;

    public float Rate;

    public int Set;
}


public class BulletVO
{
    public int Id;
    public int ItemId = 0;
    public int Damage = 0;
}


public class CheckVO
{
    public int Id;

    public string Description;

    public int Type;
}


public class CollectionLevelVO
{
    public int Id;

    public int CollectinId;

    public int Set;

    public int Level;
}


/// <summary>
/// Holds four item ids by position, Item1 to Item4.
/// </summary>
public class CollectionVO
{
    public int Id;

    public int Item1;
    public int Item2;
    public int Item3;
    public int Item4;
}


public class HelpVO
{
    public int Id;

    public string Info;
}

public class ItemVO
{
    public int Id;

    public int ItemId;

    public string Name;

    public string Type;

    public string Description;

    public float Cost;

    public string CostType;

    public string ProductId;
}


public class JackpotVO
{

    public int Id;

    public string Name;

    public double Rate;
}


/// <summary>
/// Wraps a single log string; the empty constructor leaves info null.
/// </summary>
public class LogVO
{
    public string info;

    public LogVO() { }

    public LogVO(string info)
    {
        this.info = info;
    }
}


public class MissRateVO
{
    public int Id;

    public float MissRange;

    public float BulletColliderTimes;

    public float MonsterCreateTimes;
}

public class MonsterVO
{
    public int Id;

    public string Name;

    public string Description;

    public int Hp;

    public bool IsSlot;

    public int UnlockLevel;

    public int UnlockCash;

    public int ShowRate;

    public int HitCoin;

    public int KillCoin;

    public int FullPoints;

    public int Type;

    public int KillCash;

    public int Duration;

    public string KillItem;
}

public class NotifyVO
{
    public int Id;

    public string Content;
}

public class PusherCoinVO
{
    public double p_x;
    public double p_y;
    public double p_z;
    public double r_x;
    public double r_y;
    public double r_z;
}

public class PusherItemVO
{
    public int id;
    public double p_x;
    public double p_y;
    public double p_z;
    public double r_x;
    public double r_y;
    public double r_z;
}

public class SlotVO
{
    public int Id;

    public int ItemId;

    public double Percentage;

    public string DropList;
}

public class SpecialCoinVO
{
    public int Id;

    public int ItemId;

    public float Rate1;

    public float Rate2;

    public float Rate3;
}

public class TipsVO
{
    public int Id;

    public string Info;
}

/// <summary>
/// Stores one value for each of nine levels, Lv1 to Lv9, plus a Type that getExtraValueByLevel
/// reads to pick addition or multiplication.
/// </summary>
public class AbilityVO
{
    public int Id;
    public int CId;
    public string Name;
    public string Desc;
    public string Type;
    public float Lv1;
    public float Lv2;
    public float Lv3;
    public float Lv4;
    public float Lv5;
    public float Lv6;
    public float Lv7;
    public float Lv8;
    public float Lv9;

    /// <summary>
    /// Picks the level's value and then adds it for Type "add" or multiplies by it for "multi"; any
    /// other Type returns initValue unchanged. With "multi", Lv3 = 1.2, level 3 and initValue 10,
    /// the result is 12; with "add", Lv2 = 5 and initValue 10, it is 15.
    /// </summary>
    public float getExtraValueByLevel(int level, float initValue)
    {
        float ret = 0;
        switch (level)
        {
            case 1: ret = Lv1; break;
            case 2: ret = Lv2; break;
            case 3: ret = Lv3; break;
            case 4: ret = Lv4; break;
            case 5: ret = Lv5; break;
            case 6: ret = Lv6; break;
            case 7: ret = Lv7; break;
            case 8: ret = Lv8; break;
            case 9: ret = Lv9; break;
            // Outside levels 1 to 9 the value is neutral, 0 for "add" and 1 otherwise, so level 0
            // returns initValue as it is.
            default: ret = (Type == "add") ? 0 : 1; break;
        }
        if (Type == "add")
        {
            return initValue + ret;
        }
        else if (Type == "multi")
        {
            return initValue * ret;
        }
        return initValue;
    }

    /// <summary>
    /// Returns the raw value for the level without applying Type, and 0 outside 1 to 9.
    /// </summary>
    public float getValueByLevel(int level)
    {
        switch (level)
        {
            case 1: return Lv1;
            case 2: return Lv2;
            case 3: return Lv3;
            case 4: return Lv4;
            case 5: return Lv5;
            case 6: return Lv6;
            case 7: return Lv7;
            case 8: return Lv8;
            case 9: return Lv9;
            default: return 0;
        }
    }
}


public class BuyItemVO
{
    public int type;
    public int count;
    public int price;
    public int targetId;
}


public class CompensateVO
{
    public int id;
    public int itemId;
}


public class GameVersionVO
{
    public int Id;

    public string ApkVersion;

    public string ReleaseDate;

    public string Update;
}


/// <summary>
/// A per-monster kill counter; the id constructor starts count at 0, and GetKillRecord is the code
/// that creates these records.
/// </summary>
public class KillMonsterVO
{
    public int monsterId;
    public int count;

    public KillMonsterVO() { }
    public KillMonsterVO(int monsterId)
    {
        this.monsterId = monsterId;
        this.count = 0;
    }
}


public class LevelVO
{
    public int Id;

    public int Count;

    public int rewardCoints;

    public int rewardItem;

    public int rewardItemCount;
}

public class NonceVO
{
    public string cash1;
    public string cash2;
    public string cash3;
    public string cash4;
    public string cash5;
    public string cash6;
}

/// <summary>
/// Powerup ids run from 8000 to 8009; UsingSkill and GetUserPowerupsTime compare against them.
/// </summary>
public static class Powerup
{
    public const int Spider = 8000;
    public const int Shake = 8001;
    public const int Luck7 = 8002;
    public const int Wall = 8003;
    public const int Multiplier = 8004;
    public const int AttackBoost = 8005;
    public const int Doomsday = 8006;
    public const int Tripleshots = 8007;
    public const int UnlimitedArrows = 8008;
    public const int FastShot = 8009;

    public enum Type
    {
        Time, Number
    }

    /// <summary>
    /// Spider, Shake and Doomsday map to Number; every other id, including one that is not listed,
    /// maps to Time.
    /// </summary>
    public static Type GetType(int powerType)
    {
        Type ret = Type.Time;
        switch (powerType)
        {
            case Spider:
            case Shake:
            case Doomsday:
                ret = Type.Number;
                break;
            default:
                ret = Type.Time;
                break;
        }
        return ret;
    }
}


public class PurchaseVO
{
}


public class PurchaseReportVO
{
    public string itemId;
    public string price;
    public string platformType;
    public string userInfo;
    public string count;
}


public class PurchaseConfrimVO
{
    public string nonce;
    public string orderId;
    public string orderTime;
}


public class SaleItemVO
{
    public int Id;

    public int ItemId;

    public float Discount;

    public int Price;

    public string Type;

    public int Count;

    public string StartTime;

    public string EndTime;
}


public class UserAPIVO
{
    public string uid;

    public int level;

    public int coin;

    public int cash;

    public int xp;

    public int earnCoins;

    public int loseCoins;

    public int earnItems;

    public int loseItems;

    public string unlockMonsters;

    public string completeCheckList;

    public int completeJackpot;

    public int completeFortuneSpins;

    public int completeSpecialBonus;

    public int totalBullet;

    public int currentMissBullet;

    public int totalMissBullet;

    public int loginTimes;

    public int loginData;

    public int totalOnlineTime;

    public int lastTotalOnlineTime;

    public int continuousLoginDay;

    public string userMode;

    public int newerHelp;

    public string userVersion;

    public int isRate;

    public int firstPlayTime;

    public int numberKilledBoss;

    public string userPowerups;

    public string userItems;

    public string userAbility;

    public string killRecords;
}

/// <summary>
/// The id constructor starts a new ability at lv 0.
/// </summary>
public class UserAbility
{
    public int abilityId;
    public int lv;

    public UserAbility() { }

    public UserAbility(int abilityId)
    {
        this.abilityId = abilityId;
        lv = 0;
    }
}

/// <summary>
/// type is read from GameConfig once at construction, while GetItemModel looks the config item up
/// again on each call.
/// </summary>
public class UserItemVO
{
    public int itemId;
    public int count;
    public string type;

    public UserItemVO() { }

    public UserItemVO(int id)
    {
        itemId = id;
        count = 1;
        type = GameConfig.GetItemById(id).Type;
    }

    public UserItemVO(int id, int count)
    {
        itemId = id;
        this.count = count;
        type = GameConfig.GetItemById(id).Type;
    }

    public ItemVO GetItemModel()
    {
        return GameConfig.GetItemById(itemId);
    }
}


public class UserPayAPIVO
{
    public string uid;

    public int level;

    public int crystal;

    public int coins;

    public int fullPoints;

    public int totalMissBullet;

    public int totalBullet;

    public int totalOnlineTime;

    public int lastTotalOnlineTime;

    public int requestTime;
}

/// <summary>
/// Per-powerup counters in the saved profile; UsingSkill and GetUserPowerupsTime treat any value
/// above 0 as active.
/// </summary>
public class UserPowerupVO
{
    public int triple7;
    public int wall;
    public int multiplier;
    public int attackBoost;
    public int fastShot;
    public int unlimitedArrows;
    public int tripleshots;
}

/// <summary>
/// The constructor fills in a new player's profile: a fresh GUID, level 1, 50 coin, 5 cash, empty
/// lists, the device model, and the level-1 monsters unlocked.
/// </summary>
public class UserVO
{
    public string uid;

    public int level;

    public int coin;

    public int cash;

    public int xp;

    public int earnCoins;

    public int loseCoins;

    public int earnItems;

    public int loseItems;

    public string unlockMonsters;

    public string unlockAchievements;

    public int leftSlotTimes;

    public int lastAddCoinTime;

    public int heartBeatTime;

    public int fullPoints;

    public bool openMainMusic;

    public bool openSoundEffect;

    public string completeCheckList;

    public int completeJackpot;

    public int completeFortuneSpins;

    public int completeSpecialBonus;

    public int totalBullet;

    public int currentMissBullet;

    public int totalMissBullet;

    public bool continuousShooting;

    public bool freeShooting;

    public bool holdShooting;

    public int loginTimes;

    public int loginData;

    public int totalOnlineTime;

    public int lastTotalOnlineTime;

    public int continuousLoginDay;

    public int lastBonusDay;

    public int continuousBonusTimes;

    public int freeFightBossDay;

    public int freeFightBossTimes;

    public string userMode;

    public string userIP;

    public int newerHelp;

    public string userVersion;

    public int isRate;

    public int firstPlayTime;

    public bool isNotify;

    public int currentBullet;

    public int dailyKillMonster;

    public int numberKilledBoss;

    public int buyBundle;

    public UserPowerupVO userPowerups;

    public List<UserItemVO> userItems;

    public List<UserAbility> userAbilities;

    public List<KillMonsterVO> killRecords;

    public List<PusherCoinVO> userPusherCoins;

    public List<PusherItemVO> userPusherItems;

    public NonceVO nonces;

    public UserVO()
    {
        //用户ID
        uid = UTools.GetGuid();

        //用户等级
        level = 1;

        //金钱
        coin = 50;

        //水晶
        cash = 5;

        //经验
        xp = 0;

        earnCoins = 0;

        loseCoins = 0;

        earnItems = 0;

        loseItems = 0;

        unlockAchievements = string.Empty;

        leftSlotTimes = 0;

        fullPoints = 0;

        openMainMusic = true;

        openSoundEffect = true;

        //上次添加金钱时间
        lastAddCoinTime = 0;

        //用户完成任务列表
        completeCheckList = string.Empty;

        //完成Jackpot次数
        completeJackpot = 0;

        //完成老虎机次数
        completeFortuneSpins = 0;

        //完成奖励关次数
        completeSpecialBonus = 0;

        //发射子弹总数
        totalBullet = 0;

        //MissBullet总数
        totalMissBullet = 0;

        //当前MissBullet数
        currentMissBullet = 0;

        continuousShooting = false;

        freeShooting = true;

        holdShooting = true;

        //背包物品
        userItems = new List<UserItemVO>();

        userPusherCoins = new List<PusherCoinVO>();

        userPusherItems = new List<PusherItemVO>();

        killRecords = new List<KillMonsterVO>();

        //登录次数总数
        loginTimes = 0;

        //在线时间总数
        totalOnlineTime = 0;

        //今日在线时间总数
        lastTotalOnlineTime = 0;

        //连续登录天数
        continuousLoginDay = 0;

        lastBonusDay = 0;

        continuousBonusTimes = 0;

        //当前使用子弹
        currentBullet = 1;

        //用户机器型号
        userMode = SystemInfo.deviceModel;

        userIP = string.Empty;

        newerHelp = 0;

        userVersion = string.Empty;

        //是否评分
        isRate = 0;

        //注册是否消息提示
        isNotify = true;

        //被子弹杀死的boss总数
        numberKilledBoss = 0;

        freeFightBossDay = 0;

        freeFightBossTimes = 0;

        //正在使用道具
        userPowerups = new UserPowerupVO();

        userAbilities = new List<UserAbility>();

        nonces = new NonceVO();

        //添加所有新手解锁怪物
        IEnumerable<MonsterVO> starterMonsters = GameConfig.GetMonstersByUnlockLevel(1);

        // Joins the ids with commas, so starter monsters 1, 2 and 3 give "1,2,3"; with no level-1
        // monsters, unlockMonsters stays null.
        foreach (var monster in starterMonsters)
        {
            if (string.IsNullOrEmpty(unlockMonsters))
            {
                unlockMonsters = monster.Id.ToString();
            }
            else
            {
                unlockMonsters = unlockMonsters + "," + monster.Id.ToString();
            }
        }

        buyBundle = 0;
    }

    /// <summary>
    /// Returns the owned entry, or else a fresh count-0 entry that is not added to userItems, so
    /// changes to it are lost unless the caller adds it to the list.
    /// </summary>
    public UserItemVO GetuserItemByItemId(int itemId)
    {
        IEnumerable<UserItemVO> result = from item in userItems where item.itemId == itemId select item;
        if (result.Count() > 0)
        {
            return result.First();
        }
        else
        {
            return new UserItemVO(itemId, 0);
        }
    }

    /// <summary>
    /// List.Find returns null when no ability has that id, unlike GetUserAbility, which builds a
    /// new one.
    /// </summary>
    public UserAbility GetSpecAbilityById(int abilityId)
    {
        return userAbilities.Find(tmpAbility => tmpAbility.abilityId == abilityId);
    }

    /// <summary>
    /// Filters by each item's config Type, looked up through GetItemModel, rather than by the
    /// stored type field.
    /// </summary>
    public IList<UserItemVO> GetUserCollection()
    {
        return (from item in userItems where item.GetItemModel().Type == "Collection" select item).ToList();
    }

    //获取使用中的skill
    public List<UserItemVO> GetUserPowerups()
    {
        List<UserItemVO> list = new List<UserItemVO>();
        IEnumerable<UserItemVO> powerupList = from item in Global.UserData.userItems where item.type == "Skill" select item;
        if (powerupList.Count() > 0)
        {
            list = powerupList.ToList();
        }
        return list;
    }

    //获取所有skill的id和time对应的字典
    public Dictionary<int, int> GetUserPowerupsTime()
    {
        Dictionary<int, int> dic = new Dictionary<int, int>();
        if (Global.UserData.userPowerups.triple7 > 0)
        {
            dic.Add(Powerup.Luck7, Global.UserData.userPowerups.triple7);
        }
        if (Global.UserData.userPowerups.wall > 0)
        {
            dic.Add(Powerup.Wall, Global.UserData.userPowerups.wall);
        }
        if (Global.UserData.userPowerups.multiplier > 0)
        {
            dic.Add(Powerup.Multiplier, Global.UserData.userPowerups.multiplier);
        }
        if (Global.UserData.userPowerups.attackBoost > 0)
        {
            dic.Add(Powerup.AttackBoost, Global.UserData.userPowerups.attackBoost);
        }
        if (Global.UserData.userPowerups.tripleshots > 0)
        {
            dic.Add(Powerup.Tripleshots, Global.UserData.userPowerups.tripleshots);
        }
        if (Global.UserData.userPowerups.unlimitedArrows > 0)
        {
            dic.Add(Powerup.UnlimitedArrows, Global.UserData.userPowerups.unlimitedArrows);
        }
        if (Global.UserData.userPowerups.fastShot > 0)
        {
            dic.Add(Powerup.FastShot, Global.UserData.userPowerups.fastShot);
        }
        return dic;
    }

    /// <summary>
    /// Like GetUserPowerupsTime, it checks Global.UserData's counters; Spider, Shake, Doomsday and
    /// any unknown id fall through the switch and return false.
    /// </summary>
    public bool UsingSkill(int skillId)
    {
        bool bUseSkill = false;

        //判断skill是否使用
        switch (skillId)
        {
            case Powerup.Luck7:
                {
                    if (Global.UserData.userPowerups.triple7 > 0) bUseSkill = true;
                    break;
                }
            case Powerup.Wall:
                {
                    if (Global.UserData.userPowerups.wall > 0) bUseSkill = true;
                    break;
                }
            case Powerup.Multiplier:
                {
                    if (Global.UserData.userPowerups.multiplier > 0) bUseSkill = true;
                    break;
                }
            case Powerup.AttackBoost:
                {
                    if (Global.UserData.userPowerups.attackBoost > 0) bUseSkill = true;
                    break;
                }
            case Powerup.Tripleshots:
                {
                    if (Global.UserData.userPowerups.tripleshots > 0) bUseSkill = true;
                    break;
                }
            case Powerup.FastShot:
                {
                    if (Global.UserData.userPowerups.fastShot > 0) bUseSkill = true;
                    break;
                }
            case Powerup.UnlimitedArrows:
                {
                    if (Global.UserData.userPowerups.unlimitedArrows > 0) bUseSkill = true;
                    break;
                }
        }

        return bUseSkill;
    }

    //通过id获取能力对象
    public UserAbility GetUserAbility(int abilityId)
    {
        AbilityVO abilityVO = GameConfig.GetAbilityById(abilityId);
        IEnumerable<UserAbility> result = from ability in userAbilities where ability.abilityId == abilityVO.Id select ability;
        if (result.Count() > 0)
        {
            return result.First();
        }
        else
        {
            return new UserAbility(abilityId);
        }
    }

    /// <summary>
    /// Creates the list if it is null, and unlike the other getters it adds a missing record to
    /// killRecords, so even a read registers the monster with count 0.
    /// </summary>
    public KillMonsterVO GetKillRecord(int monsterId)
    {
        if (killRecords == null)
        {
            killRecords = new List<KillMonsterVO>();
        }
        IEnumerable<KillMonsterVO> result = from vo in killRecords where vo.monsterId == monsterId select vo;

        if (result.Count() > 0)
        {
            return result.First();
        }
        else
        {
            KillMonsterVO vo = new KillMonsterVO(monsterId);
            killRecords.Add(vo);
            return vo;
        }
    }

    /// <summary>
    /// The first kill of monster 5 creates its record at 0 and then raises it to 1.
    /// </summary>
    public void AddKillRecord(int monsterId)
    {
        KillMonsterVO vo = GetKillRecord(monsterId);
        vo.count++;
    }
}

#endregion  // Vo

#region sub finish

/// <summary>
/// Scrolls two belt pieces to the right while moving; when the second piece's world x passes 0, the
/// main piece is snapped back to BELT_INIT_POSITION and the two swap roles, so the other piece is
/// the one reset next time.
/// </summary>
public class BeltView : UBehaviour
{
    /// <summary>
    /// False by default, so the belt stays still until Play is called.
    /// </summary>
    private bool move;

    private GameObject mainBeltObject;
    private GameObject secondBeltObject;
    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void Play()
    {
        move = true;
    }

    public void Pause()
    {
        move = false;
    }

    // Use this for initialization
    void Start()
    {
        // Both children, "belt" and "belt1", must exist under this object, because Update moves
        // them without checks.
        mainBeltObject = transform.FindChild("belt").gameObject;
        secondBeltObject = transform.FindChild("belt1").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (move)
        {
            mainBeltObject.transform.Translate(Vector3.right * Config.BELT_VELOCITY * Time.deltaTime);
            secondBeltObject.transform.Translate(Vector3.right * Config.BELT_VELOCITY * Time.deltaTime);

            if (secondBeltObject.transform.position.x > 0)
            {
                mainBeltObject.transform.localPosition = Config.BELT_INIT_POSITION;
                GameObject temp = mainBeltObject;
                mainBeltObject = secondBeltObject;
                secondBeltObject = temp;
            }
        }
    }
}
#endregion

#region sub next
/// <summary>
/// Plays its animation and destroys the object 2 seconds later, whatever the clip's length.
/// </summary>
public class CoinDisappearView : MonoBehaviour
{
    void Start()
    {
        animation.Play();

        Destroy(gameObject, 2);
    }
}

#endregion

#region sub next
/// <summary>
/// Plays the AudioSource either in Start or once the delay has passed, and polls every 0.1 seconds
/// to destroy the object after a non-looping clip finishes.
/// </summary>
public class SoundView : UBehaviour
{

    public bool playOnStart;

    public float delayTime;

    /// <summary>
    /// Stays false until playback starts, which stops CheckSource from destroying the object during
    /// the delay and stops Update from starting the sound twice.
    /// </summary>
    private bool played = false;

    private AudioSource audioSource;

    /// <summary>
    /// Seconds since the component started, summed from Time.deltaTime in Update.
    /// </summary>
    private float addTIme;

    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void Play()
    {
        audioSource.Play();
        played = true;
    }

    public void Pause()
    {

    }

    /// <summary>
    /// Fetches the AudioSource again and restarts the clip from the beginning; played is set so
    /// Update does not start it a second time.
    /// </summary>
    public void RePlay()
    {
        played = false;
        audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.Stop();
        audioSource.Play();
        played = true;
    }

    // Use this for initialization
    void Start()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
        // playOnStart only decides whether a zero-delay sound starts here; whatever its value,
        // Update starts playback once addTIme exceeds delayTime if nothing has played yet.
        if (playOnStart && delayTime == 0.0f)
        {
            audioSource.Play();
            played = true;
        }

        // The check begins at once and repeats every 0.1 seconds until the object is destroyed.
        InvokeRepeating("CheckSource", 0, 0.1f);
    }

    // Update is called once per frame
    void Update()
    {
        addTIme += Time.deltaTime;

        if (addTIme > delayTime && !played)//添加点到时间后播放声音
        {
            Play();
        }
    }

    private void CheckSource()
    {
        if (!audioSource.loop && played && !audioSource.isPlaying && played)
        {
            Destroy();
        }
    }
}

#endregion

#region sub next
/// <summary>
/// Shows the remaining boss-fight time and a button that spends one cash for 10 more seconds; the
/// button is hidden whenever the user has no cash left.
/// </summary>
public class BossFightTimeHintView : UBehaviour
{
    public GUIController.BtnCallBack addTimeCallBack;

    public GameObject buyTimeObject;

    public UILabel timeLab;

    public float initTime;

    void Awake()
    {
        // UIButtonMessage calls the target by method name, so "AddTime" must match the private
        // method below.
        UIButtonMessage btnClick = buyTimeObject.AddComponent<UIButtonMessage>();
        btnClick.target = gameObject;
        btnClick.functionName = "AddTime";
    }

    public void Show()
    {
        gameObject.SetActive(true);


        if (Global.UserData.cash > 0)
        {
            buyTimeObject.SetActive(true);
        }
        else
        {
            buyTimeObject.SetActive(false);
        }
    }

    /// <summary>
    /// At 0 or below, the hint is hidden, but the label is still set, so it reads "0" if the hint
    /// is shown again.
    /// </summary>
    public void SetTime(int leftTime)
    {
        if (leftTime <= 0)
        {
            Destroy();
        }

        if (timeLab != null)
        {
            timeLab.text = leftTime.ToString();
        }
    }

    /// <summary>
    /// Only deactivates the object, so a later Show can bring it back.
    /// </summary>
    public void Destroy()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Takes the cash from local data first, then grants 10 seconds through the callback, reports
    /// the purchase, asks for the user info to be updated and saved, and plays the shine effect.
    /// </summary>
    private void AddTime()
    {
        if (Global.UserData.cash > 0)
        {
            Global.UserData.cash--;
            addTimeCallBack(10);
            GameAPI.BuyItemByCash(7, 1, 1, 100);
            SendEvent("update_user_info");
            SendEvent("save_user_data");

            UnityFactory.Particle("Shine", null, Vector3.zero);
        }

        // Checked again after spending, so going from 1 cash to 0 hides the button at once.
        if (Global.UserData.cash > 0)
        {
            buyTimeObject.SetActive(true);
        }
        else
        {
            buyTimeObject.SetActive(false);
        }
    }
}
#endregion

#region sub next
public class CoverView : UBehaviour
{

    public void SetAlpha(float alpha)
    {
        // Sets the sprite to black with the given alpha, from 0 for fully clear to 1 for opaque.
        GetComponent<UISprite>().color = new Color(0, 0, 0, alpha);
    }
}
#endregion

#region sub next
/// <summary>
/// isUse is true from Show until Hide runs 0.6 seconds later.
/// </summary>
public class DoubleCoinView : UBehaviour
{
    public bool isUse;

    public void Show()
    {
        isUse = true;
        PullFromCache();
        transform.position = new Vector3(-1.7f, 95.8f, 8);
        // Starts 2.8 units lower at y = 93 and rises to 95.8 over 0.5 seconds, ending just before
        // Hide.
        iTween.MoveFrom(gameObject, new Vector3(-1.7f, 93, 8), 0.5f);
        Invoke("Hide", 0.6f);
    }

    public void Hide()
    {
        isUse = false;

        PushToCache();
    }
}
#endregion

#region sub next
/// <summary>
/// isUse marks the effect as showing from Show until Hide.
/// </summary>
public class DoubleDamageView : UBehaviour
{
    public bool isUse;

    public void Show(Vector3 position)
    {
        isUse = true;
        PullFromCache();
        // Keeps the caller's x but fixes y at 103 and z at 8.
        transform.position = new Vector3(position.x, 103, 8);
        iTween.ScaleFrom(gameObject, new Vector3(1f, 1f, 1f), 0.5f);
        Invoke("Hide", 0.6f);
    }

    public void Hide()
    {
        isUse = false;

        PushToCache();
    }
}
#endregion

#region sub next
/// <summary>
/// Plays an effect once and pushes it back to the cache after 1 second.
/// </summary>
public class EffectView : UBehaviour
{
    public void Show()
    {
        ParticleEmitter particle = null;
        int count = transform.childCount;
        if (count > 0)
        {
            // With child objects, each child's particle emitter fires one burst; the object's own
            // emitter and animation are used only when it has no children.
            for (int i = 0; i < count; i++)
            {
                particle = transform.GetChild(i).GetComponent<ParticleEmitter>();
                if (particle)
                {
                    // Turning autodestruct off keeps the object alive after its particles die, so
                    // it can be cached again; emit = false with Emit() gives one burst instead of
                    // a steady stream.
                    particle.GetComponent<ParticleAnimator>().autodestruct = false;
                    particle.emit = false;
                    particle.Emit();
                }

            }
        }
        else
        {
            particle = transform.GetComponent<ParticleEmitter>();
            if (particle)
            {
                particle.GetComponent<ParticleAnimator>().autodestruct = false;
                particle.emit = false;
                particle.Emit();
            }
            if (animation)
            {
                animation.Play();
            }
        }

        PullFromCache();
        Invoke("Hide", 1);
    }

    public void Hide()
    {
        PushToCache();
    }
}
#endregion

#region sub next
public class ExtraSlotView : UBehaviour
{

    /// <summary>
    /// Shows the effect, animates its scale from (1, 1, 1) over 0.5 seconds, and pushes it back to
    /// the cache after 1 second.
    /// </summary>
    public void Show()
    {
        PullFromCache();
        iTween.ScaleFrom(gameObject, new Vector3(1, 1, 1), 0.5f);
        Invoke("Hide", 1);
    }

    public void Hide()
    {
        PushToCache();
    }
}
#endregion

#region sub next
/// <summary>
/// Pops the effect in over showTime: it grows from zero, overshoots to 1.2 times its rest scale,
/// and then settles back.
/// </summary>
public class ItemLostEffectView : UBehaviour
{
    private Vector3 localScale;

    private float showTime;

    void Awake()
    {
        showTime = 0.3F;
        // The scale at Awake is taken as the rest size that every Open returns to.
        localScale = transform.localScale;
    }

    public void Open()
    {
        PullFromCache();

        // With showTime 0.3, the three steps are chained by their delays: growth takes about 0.214
        // seconds, then the overshoot and the settle take about 0.043 seconds each, ending at 0.3
        // seconds, well before Close at 0.8.
        iTween.ScaleFrom(gameObject, iTween.Hash(
                                        "scale", new Vector3(0, 0, 0),
                                        "time", (showTime * 5) / 7,
                                        "easetype", iTween.EaseType.linear
                                        ));
        iTween.ScaleTo(gameObject, iTween.Hash(
                                        "scale", localScale * 1.2f,
                                        "time", (showTime) / 7,
                                        "easetype", iTween.EaseType.linear,
                                        "delay", (showTime * 5) / 7
                                        ));
        iTween.ScaleTo(gameObject, iTween.Hash(
                                            "scale", localScale,
                                            "time", (showTime) / 7,
                                            "easetype", iTween.EaseType.linear,
                                            "delay", (showTime * 6) / 7
                                            ));

        Invoke("Close", 0.8f);
    }

    public void Close()
    {
        // The rotation is cleared before the object goes back to the cache, so the next Open
        // starts unrotated.
        transform.rotation = Quaternion.Euler(Vector3.zero);

        PushToCache();
    }
}

#endregion

#region sub next
public class PullCenterView : UBehaviour
{
    GameObject child;
    void Awake()
    {
        Init();

        // The first child must exist, since Open scales it.
        child = transform.GetChild(0).gameObject;
    }

    public void Open()
    {
        PullFromCache();

        // Spins toward a z rotation of -900 degrees over 2.5 seconds while the child grows from
        // zero over the first 0.5 seconds; Close is timed to match the spin.
        iTween.RotateTo(gameObject, iTween.Hash(
                                        "rotation", new Vector3(0, 0, -900),
                                        "time", 2.5f,
                                        "easeType", iTween.EaseType.linear
                                        ));
        iTween.ScaleFrom(child, iTween.Hash(
                                        "scale", new Vector3(0, 0, 0),
                                        "time",
                                        0.5f,
                                        "easeType", iTween.EaseType.linear
                                        ));

        Invoke("Close", 2.5f);
    }

    public void Close()
    {
        PushToCache();

        // The scale is reset to 1 after the object is pushed back to the cache.
        transform.localScale = new Vector3(1, 1, 1);
    }
}

#endregion
