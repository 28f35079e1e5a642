/*
 * Loads the game's JSON configuration tables into static lists and answers lookups against them.
 * LoadingConfigs calls each table loader in a fixed sequence. Each loader reads its file through
 * UFile.ReadConfigFile, turns every row into a value object and replaces its list. Loaded is set
 * only after the last loader returns, and LoadingTips sits outside that sequence and must be
 * called on its own. Every table loader except LoadingConfig tries LitJson first and falls back to
 * JSONConvert, and both branches fill the same list. The getters filter these lists with LINQ, so
 * they work only after the matching loader has run, and most of the single-row getters throw when
 * nothing matches.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameConfig
{

    /// <summary>
    /// When true, every loader that checks this flag skips LitJson, which leaves data null so the
    /// JSONConvert branch parses the text instead. LoadingConfig does not check it and always uses
    /// LitJson.
    /// </summary>
    public static bool useJsonTest = false;

    /// <summary>
    /// Set to true by LoadingConfigs once all its loaders have returned. If any loader throws, the
    /// assignment is never reached, and nothing in this class sets it back to false.
    /// </summary>
    public static bool Loaded = false;

    /// <summary>
    /// Zero means "not computed yet". GetSystemTIme fills it on its first call and reuses it on
    /// every later call.
    /// </summary>
    public static int GameStartTime = 0;

    public static IList<ItemVO> ItemList;

    public static IList<SaleItemVO> SaleItemList;

    public static IList<BulletVO> BulletList;

    public static IList<CollectionVO> CollectionList;


    public static IList<CollectionLevelVO> CollectionLevelList;

    public static IList<LevelVO> LevelList;

    public static IList<MonsterVO> MonsterList;

    /// <summary>
    /// Holds the monster rows whose Type is 2. A row that also passes MonsterList's filter is the
    /// same MonsterVO instance in both lists, so a change made through one list shows in the other.
    /// </summary>
    public static IList<MonsterVO> BossList;

    public static IList<SlotVO> SlotList;

    public static IList<CheckVO> CheckList;

    public static IList<JackpotVO> JackpotList;

    /// <summary>
    /// Filled by LoadingSpecialCoinList. Whether Rate1, Rate2 or Rate3 is above zero decides which
    /// lists GetSpecialCoinListByType puts a coin in.
    /// </summary>
    public static IList<SpecialCoinVO> specialCoinList;

    public static IList<HelpVO> helpList;

    public static IList<BonusVO> bonusList;

    public static IList<MissRateVO> missRateList;

    public static IList<AbilityVO> abilityList;

    public static IList<NotifyVO> notifyList;

    /// <summary>
    /// Returns a running clock in the units of UTime.ConvertDateTime2Long. It pins a start value
    /// once and then adds Unity's Time.time, so later calls do not read the wall clock again.
    /// Example: if the converted time is 1000 and Time.time is 12.7 on the first call,
    /// GameStartTime becomes 1000 - 13 = 987. A later call at Time.time 20.4 then returns 987 + 20
    /// = 1007.
    /// </summary>
    public static int GetSystemTIme()
    {
        // The zero sentinel means a computed start value of exactly 0 would be recomputed on the
        // next call.
        if (GameStartTime == 0)
        {
            // The long from UTime is formatted and reparsed with Int32.Parse, which throws
            // OverflowException when the value is outside int range. Convert.ToInt32 rounds
            // Time.time to the nearest integer here, while the return line truncates it, so the
            // two can differ by one.
            GameStartTime = Int32.Parse(UTime.ConvertDateTime2Long(DateTime.Now).ToString()) - Convert.ToInt32(Time.time);
        }
        return GameStartTime + (int)Time.time;
    }

    public static IList<TipsVO> tipsList;

    /// <summary>
    /// Fills tipsList from the tips table. The list is replaced before reading, so an empty or
    /// missing file leaves tipsList empty rather than null, and calling this again discards earlier
    /// tips.
    /// </summary>
    public static void LoadingTips()
    {
        tipsList = new List<TipsVO>();
        string result = UFile.ReadConfigFile("tips", "Config");
        if (string.IsNullOrEmpty(result))
        {
            return;
        }
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        // The JSONConvert branch runs when LitJson was skipped, or when the first parsed element
        // has no members. Otherwise the LitJson result is used as is. Every table loader below
        // uses this same test.
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                TipsVO vo = new TipsVO();
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                // Id and Info are required in each row. Convert.ToInt32 throws on text that is not
                // an integer, which aborts the whole load partway through the list.
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                vo.Info = jsonObj["Info"].ToString();
                tipsList.Add(vo);
            }
        }
        else
        {
            // In the LitJson branch each row is an object read by key, with the same keys as the
            // fallback branch.
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                TipsVO vo = new TipsVO();
                JsonData itemData = data[i];
                vo.Id = Convert.ToInt32(itemData["Id"].ToString());
                vo.Info = itemData["Info"].ToString();
                tipsList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Runs each table loader once, in this order, and only then marks Loaded. Each loader builds a
    /// new list, so a repeat call rebuilds every table. An exception stops the sequence: lists
    /// filled earlier keep their new contents, and later lists keep their old ones.
    /// </summary>
    public static void LoadingConfigs()
    {
        LoadingConfig();
        LoadingItemList();
        LoadingBullet();
        LoadingCollection();
        LoadingCollectionLevel();
        LoadingLevel();
        LoadingMonster();
        LoadingSlot();
        LoadingCheckList();
        LoadingJackpotList();
        LoadingSpecialCoinList();
        LoadHelpList();
        LoadBonusList();
        LoadMissRate();
        LoadAbility();
        LoadNotif();
        Loaded = true;
    }



    /// <summary>
    /// Reads the general settings table. Each row is an array whose element 1 is a key and element
    /// 2 its value, and recognised keys are copied into Config.
    /// </summary>
    private static void LoadingConfig()
    {
        string result = UFile.ReadConfigFile("config", "Config");
        // A missing or empty file leaves Config untouched.
        if (!string.IsNullOrEmpty(result))
        {
            JsonData configData = JsonMapper.ToObject(result);
            for (int i = 0; i < configData.Count; i++)
            {
                JsonData item = configData[i];
                // The first empty row ends the scan, so any rows after it are never read.
                if (item.Count == 0)
                {
                    break;
                }
                // Only the RATE_URL key is acted on. Any other key is skipped without error.
                switch (item[1].ToString())
                {
                    case "RATE_URL":
                        Config.RATE_URL = item[2].ToString();
                        break;
                    default:
                        break;
                }
            }
        }

    }

    /// <summary>
    /// Reads the item table into ItemList. There is no empty-text guard here, so whatever UFile
    /// returns goes straight to the parser.
    /// </summary>
    private static void LoadingItemList()
    {
        ItemList = new List<ItemVO>();
        string result = UFile.ReadConfigFile("item", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for(int i=0;i<jsonArr.Count;i++)
            {
                ItemVO vo = new ItemVO();
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                vo.ItemId = Convert.ToInt32(jsonObj["ItemId"].ToString());
                vo.Name = jsonObj["Name"].ToString();
                vo.Description = jsonObj["Description"].ToString();
                vo.Type = jsonObj["Type"].ToString();
                // TryParse never throws. A Cost that is not a float leaves vo.Cost at 0 and the
                // row is still added, while the integer fields above throw on bad text.
                float.TryParse(jsonObj["Cost"].ToString(), out vo.Cost);
                vo.CostType = jsonObj["CostType"].ToString();
                vo.ProductId = jsonObj["ProductId"].ToString();
                ItemList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                ItemVO vo = new ItemVO();
                JsonData itemData = data[i];
                vo.Id = Convert.ToInt32(itemData["Id"].ToString());
                vo.ItemId = Convert.ToInt32(itemData["ItemId"].ToString());
                vo.Name = itemData["Name"].ToString();
                vo.Description = itemData["Description"].ToString();
                vo.Type = itemData["Type"].ToString();
                float.TryParse(itemData["Cost"].ToString(), out vo.Cost);
                vo.CostType = itemData["CostType"].ToString();
                vo.ProductId = itemData["ProductId"].ToString();
                ItemList.Add(vo);
            }
        }
    }
    /// <summary>
    /// Matches on ItemId, not the row Id. First throws InvalidOperationException when no row
    /// matches, and on duplicate ItemIds the earliest row in file order wins.
    /// </summary>
    public static ItemVO GetItemById(int itemId)
    {
        return ItemList.Where(item => item.ItemId == itemId).First();
    }
    /// <summary>
    /// Returns a new list of rows whose Type equals the argument exactly, case included. The list
    /// is empty when none match.
    /// </summary>
    public static IList<ItemVO> GetItemsByType(string type)
    {
        return ItemList.Where(item => item.Type == type).ToList();
    }
    /// <summary>
    /// Compares ProductId by exact string equality and throws like GetItemById when no row has it.
    /// </summary>
    public static ItemVO GetItemByProductId(string productId)
    {
        return ItemList.Where(item => item.ProductId == productId).First();
    }

    /// <summary>
    /// Reads the discount table into SaleItemList. StartTime and EndTime stay raw strings, and
    /// Discount goes through float.Parse, which throws on bad text, unlike Cost in the item table.
    /// </summary>
    private static void LoadingSaleItemList()
    {
        SaleItemList = new List<SaleItemVO>();
        string result = UFile.ReadConfigFile("discount", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                SaleItemVO vo = new SaleItemVO();
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                vo.ItemId = Convert.ToInt32(jsonObj["ItemId"].ToString());
                // float.Parse uses the current culture, so the decimal separator in the file is
                // read according to the device's locale settings.
                vo.Discount = float.Parse(jsonObj["Discount"].ToString());
                vo.Price = Convert.ToInt32(jsonObj["Price"].ToString());
                vo.Type = jsonObj["Type"].ToString();
                vo.Count = Convert.ToInt32(jsonObj["Count"].ToString());
                vo.StartTime = jsonObj["StartTime"].ToString();
                vo.EndTime = jsonObj["EndTime"].ToString();
                SaleItemList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                SaleItemVO vo = new SaleItemVO();
                JsonData itemData = data[i];
                vo.Id = Convert.ToInt32(itemData["Id"].ToString());
                vo.ItemId = Convert.ToInt32(itemData["ItemId"].ToString());
                vo.Discount = float.Parse(itemData["Discount"].ToString());
                vo.Price = Convert.ToInt32(itemData["Price"].ToString());
                vo.Type = itemData["Type"].ToString();
                vo.Count = Convert.ToInt32(itemData["Count"].ToString());
                vo.StartTime = itemData["StartTime"].ToString();
                vo.EndTime = itemData["EndTime"].ToString();
                SaleItemList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Each bullet row ties a row Id and an ItemId to a Damage value. All three must parse as
    /// integers or the load throws.
    /// </summary>
    private static void LoadingBullet()
    {
        BulletList = new List<BulletVO>();
        string result = UFile.ReadConfigFile("bullet", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                BulletVO vo = new BulletVO();
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                vo.ItemId = Convert.ToInt32(jsonObj["ItemId"].ToString());
                vo.Damage = Convert.ToInt32(jsonObj["Damage"].ToString());
                BulletList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                BulletVO vo = new BulletVO();
                JsonData itemData = data[i];
                vo.Id = Convert.ToInt32(itemData["Id"].ToString());
                vo.ItemId = Convert.ToInt32(itemData["ItemId"].ToString());
                vo.Damage = Convert.ToInt32(itemData["Damage"].ToString());
                BulletList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Looks up by row Id and throws InvalidOperationException when absent.
    /// </summary>
    public static BulletVO GetBulletById(int id)
    {
        return BulletList.Where(bullet => bullet.Id == id).First();
    }

    /// <summary>
    /// Looks up by the item id the bullet is bound to, rather than by the bullet's own Id. The
    /// earliest matching row wins.
    /// </summary>
    public static BulletVO GetBulletByItemId(int itemId)
    {
        return BulletList.Where(bullet => bullet.ItemId == itemId).First();
    }

    /// <summary>
    /// Each collection row holds a row Id and four item ids, Item1 to Item4, all parsed as
    /// integers.
    /// </summary>
    private static void LoadingCollection()
    {
        CollectionList = new List<CollectionVO>();
        string result = UFile.ReadConfigFile("collection", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                CollectionVO vo = new CollectionVO();
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                vo.Item1 = Convert.ToInt32(jsonObj["Item1"].ToString());
                vo.Item2 = Convert.ToInt32(jsonObj["Item2"].ToString());
                vo.Item3 = Convert.ToInt32(jsonObj["Item3"].ToString());
                vo.Item4 = Convert.ToInt32(jsonObj["Item4"].ToString());
                CollectionList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                CollectionVO vo = new CollectionVO();
                JsonData itemData = data[i];
                vo.Id = Convert.ToInt32(itemData["Id"].ToString());
                vo.Item1 = Convert.ToInt32(itemData["Item1"].ToString());
                vo.Item2 = Convert.ToInt32(itemData["Item2"].ToString());
                vo.Item3 = Convert.ToInt32(itemData["Item3"].ToString());
                vo.Item4 = Convert.ToInt32(itemData["Item4"].ToString());
                CollectionList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Throws InvalidOperationException when no collection has this Id.
    /// </summary>
    public static CollectionVO GetCollectionById(int id)
    {
        return CollectionList.Where(col => col.Id == id).First();
    }
    /// <summary>
    /// Reads the collection_level table. Each row ties a collection to a Level and a Set value.
    /// </summary>
    private static void LoadingCollectionLevel()
    {
        CollectionLevelList = new List<CollectionLevelVO>();
        string result = UFile.ReadConfigFile("collection_level", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                CollectionLevelVO vo = new CollectionLevelVO();
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                // The JSON key is CollectionId, but the field is spelled CollectinId, and that
                // field is what the getters below filter on.
                vo.CollectinId = Convert.ToInt32(jsonObj["CollectionId"].ToString());
                vo.Set = Convert.ToInt32(jsonObj["Set"].ToString());
                vo.Level = Convert.ToInt32(jsonObj["Level"].ToString());
                CollectionLevelList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                CollectionLevelVO vo = new CollectionLevelVO();
                JsonData itemData = data[i];
                vo.Id = Convert.ToInt32(itemData["Id"].ToString());
                vo.CollectinId = Convert.ToInt32(itemData["CollectionId"].ToString());
                vo.Set = Convert.ToInt32(itemData["Set"].ToString());
                vo.Level = Convert.ToInt32(itemData["Level"].ToString());
                CollectionLevelList.Add(vo);
            }
        }
    }
    public static CollectionLevelVO GetCollectionLevelById(int id)
    {
        return CollectionLevelList.Where(level => level.Id == id).First();
    }
    /// <summary>
    /// Needs a row matching both collectionId and level. If none exists, First throws rather than
    /// returning null.
    /// </summary>
    public static CollectionLevelVO GetCollectionLevelByCollectionIdAndLevel(int collectionId, int level)
    {
        return CollectionLevelList.Where(col => col.CollectinId == collectionId && col.Level == level).First();
    }

    /// <summary>
    /// Returns every level row of one collection in file order, as a new list that is empty when
    /// the collection has none.
    /// </summary>
    public static IList<CollectionLevelVO> GetCollectionListsByCollectionId(int collectionId)
    {
        return CollectionLevelList.Where(level => level.CollectinId == collectionId).ToList();
    }

    /// <summary>
    /// Reads the leveling table. Each row gives a Count and a coin reward, and optionally an item
    /// reward.
    /// </summary>
    private static void LoadingLevel()
    {
        LevelList = new List<LevelVO>();
        string result = UFile.ReadConfigFile("leveling", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                LevelVO vo = new LevelVO();
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                vo.Count = Convert.ToInt32(jsonObj["Count"].ToString());
                vo.rewardCoints = Convert.ToInt32(jsonObj["RewardCoin"].ToString());
                string rewardItemStr = jsonObj["RewardItem"].ToString();
                // An empty RewardItem or the text "0" means no item reward, and rewardItem and
                // rewardItemCount keep their default values.
                if (!string.IsNullOrEmpty(rewardItemStr) && !rewardItemStr.Equals("0"))
                {
                    string[] rewardParts = rewardItemStr.Split(',');
                    // The value must be "itemId,count". Example: "3,5" sets rewardItem 3 and
                    // rewardItemCount 5. Any other number of comma parts is ignored silently,
                    // while non-numeric parts make int.Parse throw.
                    if (rewardParts.Length == 2)
                    {
                        vo.rewardItem = int.Parse(rewardParts[0]);
                        vo.rewardItemCount = int.Parse(rewardParts[1]);
                    }
                }

                LevelList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                LevelVO vo = new LevelVO();
                JsonData itemData = data[i];
                vo.Id = Convert.ToInt32(itemData["Id"].ToString());
                vo.Count = Convert.ToInt32(itemData["Count"].ToString());
                vo.rewardCoints = Convert.ToInt32(itemData["RewardCoin"].ToString());
                string rewardItemStr = itemData["RewardItem"].ToString();
                if (!string.IsNullOrEmpty(rewardItemStr) && !rewardItemStr.Equals("0"))
                {
                    string[] rewardParts = rewardItemStr.Split(',');
                    if (rewardParts.Length == 2)
                    {
                        vo.rewardItem = int.Parse(rewardParts[0]);
                        vo.rewardItemCount = int.Parse(rewardParts[1]);
                    }
                }
                LevelList.Add(vo);
            }
        }
    }

    public static LevelVO GetLevelById(int id)
    {
        // Ids above 150, the game's level cap, are clamped to 150. Ids below 1 are not clamped and
        // must exist in the table.
        id = id > 150 ? 150 : id;
        // Because of the clamp, any id above 150 resolves only if the table has a row with Id 150,
        // since First throws otherwise.
        return LevelList.Where(level => level.Id == id).First();
    }

    /// <summary>
    /// Reads the monster table into MonsterList and BossList. The two parser branches fill
    /// MonsterList differently, so what it contains depends on which branch runs.
    /// </summary>
    private static void LoadingMonster()
    {
        MonsterList = new List<MonsterVO>();
        BossList = new List<MonsterVO>();
        string result = UFile.ReadConfigFile("monster", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                MonsterVO vo = new MonsterVO();
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                vo.Name = jsonObj["Name"].ToString();
                vo.Description = jsonObj["Description"].ToString();
                vo.Hp = Convert.ToInt32(jsonObj["Hp"].ToString());
                // IsSlot is true only for the exact text "1". Any other value, including "true",
                // gives false.
                if (jsonObj["IsSlot"].ToString() == "1")
                {
                    vo.IsSlot = true;
                }
                else
                {
                    vo.IsSlot = false;
                }
                vo.UnlockLevel = Convert.ToInt32(jsonObj["UnlockLevel"].ToString());
                vo.UnlockCash = Convert.ToInt32(jsonObj["UnlockCash"].ToString());
                vo.ShowRate = Convert.ToInt32(jsonObj["ShowRate"].ToString());
                vo.HitCoin = Convert.ToInt32(jsonObj["HitCoin"].ToString());
                vo.KillCoin = Convert.ToInt32(jsonObj["KillCoin"].ToString());
                vo.FullPoints = Convert.ToInt32(jsonObj["FullPoints"].ToString());
                vo.Type = Convert.ToInt32(jsonObj["Type"].ToString());
                vo.KillCash = Convert.ToInt32(jsonObj["KillCash"].ToString());
                vo.Duration = Convert.ToInt32(jsonObj["Duration"].ToString());
                vo.KillItem = jsonObj["KillItem"].ToString();
                // In this branch only monsters with UnlockLevel above 0 enter MonsterList, while
                // the LitJson branch below adds every row.
                if (vo.UnlockLevel > 0)
                { 
                    MonsterList.Add(vo);
                }
                // Boss membership is checked separately from the unlock filter. In this branch a
                // Type 2 row with UnlockLevel 0 or below is in BossList but not in MonsterList.
                if (vo.Type == 2)
                {
                    BossList.Add(vo);
                }
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                MonsterVO vo = new MonsterVO();
                JsonData itemData = data[i];
                vo.Id = Convert.ToInt32(itemData["Id"].ToString());
                vo.Name = itemData["Name"].ToString();
                vo.Description = itemData["Description"].ToString();
                vo.Hp = Convert.ToInt32(itemData["Hp"].ToString());
                if (itemData["IsSlot"].ToString() == "1")
                {
                    vo.IsSlot = true;
                }
                else
                {
                    vo.IsSlot = false;
                }
                vo.UnlockLevel = Convert.ToInt32(itemData["UnlockLevel"].ToString());
                vo.UnlockCash = Convert.ToInt32(itemData["UnlockCash"].ToString());
                vo.ShowRate = Convert.ToInt32(itemData["ShowRate"].ToString());
                vo.HitCoin = Convert.ToInt32(itemData["HitCoin"].ToString());
                vo.KillCoin = Convert.ToInt32(itemData["KillCoin"].ToString());
                vo.FullPoints = Convert.ToInt32(itemData["FullPoints"].ToString());
                vo.Type = Convert.ToInt32(itemData["Type"].ToString());
                vo.KillCash = Convert.ToInt32(itemData["KillCash"].ToString());
                vo.Duration = Convert.ToInt32(itemData["Duration"].ToString());
                vo.KillItem = itemData["KillItem"].ToString();
                // Every row is added here whatever its UnlockLevel, unlike the JSONConvert branch.
                MonsterList.Add(vo);
                if (vo.Type == 2)
                {
                    BossList.Add(vo);
                }
            }
        }
    }

    /// <summary>
    /// Searches MonsterList only, so a monster that the fallback branch kept out of that list is
    /// not found, and First throws.
    /// </summary>
    public static MonsterVO GetMonsterById(int id)
    {
        return MonsterList.Where(monster => monster.Id == id).First();
    }

    /// <summary>
    /// Returns null rather than an empty list when no monster unlocks at this level, so callers
    /// must check for null.
    /// </summary>
    public static List<MonsterVO> GetMonstersByUnlockLevel(int level)
    {
        IEnumerable<MonsterVO> monsters = MonsterList.Where(monster => monster.UnlockLevel == level);
        // Count() runs the filter once and ToList runs it again, with both passes over
        // MonsterList.
        if (monsters.Count() > 0)
        {
            return monsters.ToList();
        }
        return null;

    }

    public static List<MonsterVO> GetMonstersOrderbyLevel()
    {
        // The UnlockLevel filter makes the result the same under either parser branch. OrderBy is
        // stable, so monsters with equal UnlockLevel keep their file order.
        return MonsterList.Where(monster => monster.UnlockLevel > 0).OrderBy(monster => monster.UnlockLevel).ToList();
    }

    private static void LoadingSlot()
    {
        SlotList = new List<SlotVO>();
        string result = UFile.ReadConfigFile("slot", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                SlotVO vo = new SlotVO();
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                vo.ItemId = Convert.ToInt32(jsonObj["ItemId"].ToString());
                vo.Percentage = Convert.ToDouble(jsonObj["Percentage"].ToString());
                vo.DropList = jsonObj["DropList"].ToString();
                SlotList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                SlotVO vo = new SlotVO();
                JsonData itemData = data[i];
                vo.Id = Convert.ToInt32(itemData["Id"].ToString());
                vo.ItemId = Convert.ToInt32(itemData["ItemId"].ToString());
                vo.Percentage = Convert.ToDouble(itemData["Percentage"].ToString());
                vo.DropList = itemData["DropList"].ToString();
                SlotList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Throws InvalidOperationException when no slot has this Id.
    /// </summary>
    public static SlotVO GetSlotById(int id)
    {
        return SlotList.Where(slot => slot.Id == id).First();
    }

    /// <summary>
    /// Reads the checklist table, where each entry has an Id, a Description and an integer Type.
    /// </summary>
    private static void LoadingCheckList()
    {
        CheckList = new List<CheckVO>();
        string result = UFile.ReadConfigFile("checklist", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                CheckVO vo = new CheckVO();
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                vo.Description = jsonObj["Description"].ToString();
                vo.Type = Convert.ToInt32(jsonObj["Type"].ToString());
                CheckList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                CheckVO vo = new CheckVO();
                JsonData itemData = data[i];
                vo.Id = Convert.ToInt32(itemData["Id"].ToString());
                vo.Description = itemData["Description"].ToString();
                vo.Type = Convert.ToInt32(itemData["Type"].ToString());
                CheckList.Add(vo);
            }
        }
    }

    public static CheckVO GetCheckById(int id)
    {
        return CheckList.Where(check => check.Id == id).First();
    }

    /// <summary>
    /// Returns a new list, empty when no entry has this Type.
    /// </summary>
    public static List<CheckVO> GetCheckByType(int type)
    {
        return CheckList.Where(check => check.Type == type).ToList();
    }

    /// <summary>
    /// Reads the jackpot table of Id, Name and Rate.
    /// </summary>
    private static void LoadingJackpotList()
    {
        JackpotList = new List<JackpotVO>();
        string result = UFile.ReadConfigFile("jackpot", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                JackpotVO vo = new JackpotVO();
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                vo.Name = jsonObj["Name"].ToString();
                vo.Rate = Convert.ToDouble(jsonObj["Rate"].ToString());
                JackpotList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                JackpotVO vo = new JackpotVO();
                JsonData itemData = data[i];
                // The LitJson branch reads each row by position (0 = Id, 1 = Name, 2 = Rate),
                // while the fallback branch reads named keys. The same file only works in both
                // branches if its rows carry values in that order.
                vo.Id = Convert.ToInt32(itemData[0].ToString());
                vo.Name = itemData[1].ToString();
                vo.Rate = Convert.ToDouble(itemData[2].ToString());
                JackpotList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Reads the special_coin table. Each coin has an ItemId and three rates, all of which must
    /// parse.
    /// </summary>
    private static void LoadingSpecialCoinList()
    {
        specialCoinList = new List<SpecialCoinVO>();
        string result = UFile.ReadConfigFile("special_coin", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                SpecialCoinVO vo = new SpecialCoinVO();
                vo.Id = Convert.ToInt32(jsonObj["Id"].ToString());
                vo.ItemId = Convert.ToInt32(jsonObj["ItemId"].ToString());
                vo.Rate1 = float.Parse(jsonObj["Rate1"].ToString());
                vo.Rate2 = float.Parse(jsonObj["Rate2"].ToString());
                vo.Rate3 = float.Parse(jsonObj["Rate3"].ToString());
                specialCoinList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                SpecialCoinVO vo = new SpecialCoinVO();
                JsonData itemData = data[i];
                vo.Id = Convert.ToInt32(itemData["Id"].ToString());
                vo.ItemId = Convert.ToInt32(itemData["ItemId"].ToString());
                vo.Rate1 = float.Parse(itemData["Rate1"].ToString());
                vo.Rate2 = float.Parse(itemData["Rate2"].ToString());
                vo.Rate3 = float.Parse(itemData["Rate3"].ToString());
                specialCoinList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Looks up by ItemId and throws InvalidOperationException when absent.
    /// </summary>
    public static SpecialCoinVO GetSpecialCoinByItemId(int itemId)
    {
        return specialCoinList.Where(coin => coin.ItemId == itemId).First();
    }

    /// <summary>
    /// type 1, 2 or 3 selects Rate1, Rate2 or Rate3, and a coin is included when that rate is above
    /// zero. Example: a coin with Rate1 0.5 and Rate2 0 appears for type 1 only.
    /// </summary>
    public static IList<SpecialCoinVO> GetSpecialCoinListByType(int type)
    {
        IList<SpecialCoinVO> list = null;
        switch (type)
        {
            case 1:
                list = specialCoinList.Where(coin => coin.Rate1 > 0).ToList();
                break;
            case 2:
                list = specialCoinList.Where(coin => coin.Rate2 > 0).ToList();
                break;
            case 3:
                list = specialCoinList.Where(coin => coin.Rate3 > 0).ToList();
                break;
        }
        // Any type other than 1 to 3 matches no case, so list stays null and null is returned.
        return list;
    }

    /// <summary>
    /// Reads the help table of Id and Info. int.Parse throws on a non-integer Id.
    /// </summary>
    private static void LoadHelpList()
    {
        helpList = new List<HelpVO>();
        string result = UFile.ReadConfigFile("help", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                HelpVO vo = new HelpVO();
                vo.Id = int.Parse(jsonObj["Id"].ToString());
                vo.Info = jsonObj["Info"].ToString();
                helpList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                HelpVO vo = new HelpVO();
                JsonData itemData = data[i];
                vo.Id = int.Parse(itemData["Id"].ToString());
                vo.Info = itemData["Info"].ToString();
                helpList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Reads the bonus table. Its file name and folder come from Config constants instead of the
    /// literals the other loaders use.
    /// </summary>
    private static void LoadBonusList()
    {
        bonusList = new List<BonusVO>();
        string result = UFile.ReadConfigFile(Config.FILE_NAME_BONUS, Config.FILE_PATH_CONFIG);
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                BonusVO vo = new BonusVO();
                vo.Id = int.Parse(jsonObj["Id"].ToString());
                string rewardItemStr = jsonObj["RewardItemId"].ToString();
                // A '|' in the value marks a list. Example: "4|7|9" is split into three strings
                // and passed to UTools.ConvertStringArrayToIntArray, while a plain "4" becomes the
                // one-element array {4}.
                if (rewardItemStr.Contains('|'))
                {
                    vo.RewardItem = UTools.ConvertStringArrayToIntArray(rewardItemStr.Split('|'));
                }
                else
                {
                    vo.RewardItem = new int[] { int.Parse(rewardItemStr) };
                }
                // RewardCount is split independently of RewardItemId, and nothing here checks that
                // the two arrays have the same length.
                string rewardCountStr = jsonObj["RewardCount"].ToString();
                if (rewardCountStr.Contains('|'))
                {
                    vo.RewardCount = UTools.ConvertStringArrayToIntArray(rewardCountStr.Split('|'));
                }
                else
                {
                    vo.RewardCount = new int[] { int.Parse(rewardCountStr) };
                }
                // Rate and Set are required in every row. float.Parse and int.Parse throw on bad
                // text, which stops the load.
                vo.Rate = float.Parse(jsonObj["Rate"].ToString());
                vo.Set = int.Parse(jsonObj["Set"].ToString());
                bonusList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                BonusVO vo = new BonusVO();
                JsonData itemData = data[i];
                vo.Id = int.Parse(itemData["Id"].ToString());
                string rewardItemStr = itemData["RewardItemId"].ToString();
                if (rewardItemStr.Contains('|'))
                {
                    vo.RewardItem = UTools.ConvertStringArrayToIntArray(rewardItemStr.Split('|'));
                }
                else
                {
                    vo.RewardItem = new int[] { int.Parse(rewardItemStr) };
                }
                string rewardCountStr = itemData["RewardCount"].ToString();
                if (rewardCountStr.Contains('|'))
                {
                    vo.RewardCount = UTools.ConvertStringArrayToIntArray(rewardCountStr.Split('|'));
                }
                else
                {
                    vo.RewardCount = new int[] { int.Parse(rewardCountStr) };
                }
                vo.Rate = float.Parse(itemData["Rate"].ToString());
                vo.Set = int.Parse(itemData["Set"].ToString());
                bonusList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Returns a new list of bonuses in file order whose Set equals the argument. The list is empty
    /// when none match.
    /// </summary>
    public static List<BonusVO> GetBonusBySet(int set)
    {
        return bonusList.Where(vo => vo.Set == set).ToList();
    }

    /// <summary>
    /// Reads the newbie table into missRateList. The file keys MissRatioRange, ArrowHitbox and
    /// MonsterFrequency map to MissRange, BulletColliderTimes and MonsterCreateTimes.
    /// </summary>
    private static void LoadMissRate()
    {
        missRateList = new List<MissRateVO>();
        string result = UFile.ReadConfigFile("newbie", "Config");
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                MissRateVO vo = new MissRateVO();
                vo.Id = int.Parse(jsonObj["Id"].ToString());
                vo.MissRange = float.Parse(jsonObj["MissRatioRange"].ToString());
                vo.BulletColliderTimes = float.Parse(jsonObj["ArrowHitbox"].ToString());
                vo.MonsterCreateTimes = float.Parse(jsonObj["MonsterFrequency"].ToString());
                missRateList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                MissRateVO vo = new MissRateVO();
                JsonData itemData = data[i];
                vo.Id = int.Parse(itemData["Id"].ToString());
                vo.MissRange = float.Parse(itemData["MissRatioRange"].ToString());
                vo.BulletColliderTimes = float.Parse(itemData["ArrowHitbox"].ToString());
                vo.MonsterCreateTimes = float.Parse(itemData["MonsterFrequency"].ToString());
                missRateList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Picks the first row in file order whose MissRange is at least data, and falls back to the
    /// first row when data is 0 or below or when no row qualifies. Example: with ranges 0.1, 0.3,
    /// 0.5, a data of 0.25 returns the 0.3 row and 0.6 returns the 0.1 row. A file sorted by
    /// ascending MissRange therefore gives the smallest range covering data.
    /// </summary>
    public static MissRateVO GetMissrateByData(float data)
    {
        // First throws InvalidOperationException if the list is empty, before data is even looked
        // at.
        MissRateVO rVo = missRateList.Select(rate => rate).First();
        if (data > 0)
        {
            for (int i = 0; i < missRateList.Count; i++)
            {
                MissRateVO vo = missRateList[i];
                // The scan takes the first match in file order and does not compare against other
                // rows, so the file's row order decides which row is chosen.
                if (vo.MissRange >= data)
                {
                    rVo = vo;
                    break;
                }
            }
        }
        return rVo;
    }

    /// <summary>
    /// Reads the ability table. An empty or missing file returns early and leaves abilityList empty
    /// rather than null.
    /// </summary>
    private static void LoadAbility()
    {
        abilityList = new List<AbilityVO>();
        string result = UFile.ReadConfigFile("ability", "Config");
        if (string.IsNullOrEmpty(result))
        {
            return;
        }
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                AbilityVO vo = new AbilityVO();
                vo.Id = int.Parse(jsonObj["Id"].ToString());
                vo.CId = int.Parse(jsonObj["CId"].ToString());
                vo.Name = jsonObj["Name"].ToString();
                vo.Desc = jsonObj["Desc"].ToString();
                vo.Type = jsonObj["Type"].ToString();
                // All nine level values, Lv1 to Lv9, must be present and parse as floats, or the
                // load throws.
                vo.Lv1 = float.Parse(jsonObj["Lv1"].ToString());
                vo.Lv2 = float.Parse(jsonObj["Lv2"].ToString());
                vo.Lv3 = float.Parse(jsonObj["Lv3"].ToString());
                vo.Lv4 = float.Parse(jsonObj["Lv4"].ToString());
                vo.Lv5 = float.Parse(jsonObj["Lv5"].ToString());
                vo.Lv6 = float.Parse(jsonObj["Lv6"].ToString());
                vo.Lv7 = float.Parse(jsonObj["Lv7"].ToString());
                vo.Lv8 = float.Parse(jsonObj["Lv8"].ToString());
                vo.Lv9 = float.Parse(jsonObj["Lv9"].ToString());
                abilityList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                JsonData jsonObj = data[i];
                AbilityVO vo = new AbilityVO();
                vo.Id = int.Parse(jsonObj["Id"].ToString());
                vo.CId = int.Parse(jsonObj["CId"].ToString());
                vo.Name = jsonObj["Name"].ToString();
                vo.Desc = jsonObj["Desc"].ToString();
                vo.Type = jsonObj["Type"].ToString();
                vo.Lv1 = float.Parse(jsonObj["Lv1"].ToString());
                vo.Lv2 = float.Parse(jsonObj["Lv2"].ToString());
                vo.Lv3 = float.Parse(jsonObj["Lv3"].ToString());
                vo.Lv4 = float.Parse(jsonObj["Lv4"].ToString());
                vo.Lv5 = float.Parse(jsonObj["Lv5"].ToString());
                vo.Lv6 = float.Parse(jsonObj["Lv6"].ToString());
                vo.Lv7 = float.Parse(jsonObj["Lv7"].ToString());
                vo.Lv8 = float.Parse(jsonObj["Lv8"].ToString());
                vo.Lv9 = float.Parse(jsonObj["Lv9"].ToString());
                abilityList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Looks up by row Id and throws InvalidOperationException when absent.
    /// </summary>
    public static AbilityVO GetAbilityById(int id)
    {
        return abilityList.Where(ability => ability.Id == id).First();
    }

    /// <summary>
    /// Looks up by CId and returns the earliest matching row. It throws when no ability has that
    /// CId.
    /// </summary>
    public static AbilityVO GetAbilityByCollection(int cId)
    {
        return abilityList.Where(ability => ability.CId == cId).First();
    }

    /// <summary>
    /// Reads the notification table of Id and Content. As with abilities, an empty or missing file
    /// leaves notifyList empty.
    /// </summary>
    private static void LoadNotif()
    {
        notifyList = new List<NotifyVO>();
        string result = UFile.ReadConfigFile("notification", "Config");
        if (string.IsNullOrEmpty(result))
        {
            return;
        }
        JsonData data = null;
        if (!useJsonTest)
        {
            data = JsonMapper.ToObject(result);
        }
        if (data == null || (data[0] != null && data[0].Count == 0))
        {
            JSONArray jsonArr = JSONConvert.DeserializeArray(result);
            for (int i = 0; i < jsonArr.Count; i++)
            {
                JSONObject jsonObj = jsonArr[i] as JSONObject;
                NotifyVO vo = new NotifyVO();
                vo.Id = int.Parse(jsonObj["Id"].ToString());
                vo.Content = jsonObj["Content"].ToString();
                notifyList.Add(vo);
            }
        }
        else
        {
            for (int i = 0, iMax = data.Count; i < iMax; ++i)
            {
                JsonData jsonObj = data[i];
                NotifyVO vo = new NotifyVO();
                vo.Id = int.Parse(jsonObj["Id"].ToString());
                vo.Content = jsonObj["Content"].ToString();
                notifyList.Add(vo);
            }
        }
    }

    /// <summary>
    /// Throws InvalidOperationException when no notification has this Id, and returns the earliest
    /// row on duplicates.
    /// </summary>
    public static NotifyVO GetNotifById(int id)
    {
        return notifyList.Where(notify => notify.Id == id).First();
    }
}
