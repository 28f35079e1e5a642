/*
 * Wraps the base API call with named server requests and a per-request callback registry. Each
 * public request that takes a delegate first records it in requestList under its mod and act, then
 * sends the call with a private relay as the base callback. When the response arrives, the relay
 * looks up the oldest pending entry with the same mod and act, invokes it and removes it. The
 * device's unique identifier is cached in uid on the first call and sent with every request. The
 * conversion methods map between UserVO and the flat UserAPIVO, whose nested collections travel as
 * JSON strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class GameAPI : API
{
    /// <summary>
    /// Null until the first CallAPI; after that every request and UserVOToUserAPI reuse the same
    /// value.
    /// </summary>
    private static string uid;
    
    /// <summary>
    /// Pending caller delegates, created lazily by SaveRequest or GetRequest and shrunk by
    /// CallBack.
    /// </summary>
    private static List<GameAPIInfo> requestList;

    public class GameAPIInfo
    {
        public string mod;
        public string act;
        public ReturnDelegate del;
    }

    /// <summary>
    /// The device identifier is read once and cached, so later calls skip SystemInfo.
    /// </summary>
    private static void CallAPI(string mod, string act, string data, ReturnDelegate del)
    {
        if (string.IsNullOrEmpty(uid))
            uid = SystemInfo.deviceUniqueIdentifier;

        CallAPI(uid, mod, act, data, del);
    }


    private static void SaveRequest(string mod, string act, ReturnDelegate del)
    {
        // A null delegate is not recorded, so its response has no entry and CallBack does nothing.
        if (del != null)
        {
            if (requestList == null)
                requestList = new List<GameAPIInfo>();

            GameAPIInfo info = new GameAPIInfo();
            info.mod = mod;
            info.act = act;
            info.del = del;

            requestList.Add(info);
        }
    }

    private static GameAPIInfo GetRequest(string mod, string act)
    {
        GameAPIInfo info = null;

        if (requestList == null)
        {
            requestList = new List<GameAPIInfo>();
        }

        // Entries keep insertion order, so with two pending saveUserInfo requests the first
        // response goes to the first caller and the second response to the second.
        var list = from api in requestList
                   where api.mod == mod && api.act == act
                   select api;

        if (list.Count() > 0)
        {
            info = list.First();
        }

        return info;
    }

    private static void CallBack(string mod, string act, APIInfo info)
    {
        GameAPIInfo api = GetRequest(mod, act);

        if (api != null)
        {
            // Invokes before removing, so the entry is still listed while the caller's delegate
            // runs.
            api.del(info);
            requestList.Remove(api);
        }
    }

    public static void SaveUserInfo(ReturnDelegate del, UserVO user)
    {
        string mod = "user";
        string act = "saveUserInfo";

        // Registering before sending ensures the entry exists by the time the relay's lookup runs.
        SaveRequest(mod, act, del);

        UserAPIVO apiUser = UserVOToUserAPI(user);

        CallAPI(mod, act, JsonMapper.ToJson(apiUser), LoadDel);
    }
    private static void LoadDel(APIInfo info)
    {
        CallBack("user", "saveUserInfo", info);
    }

    public static void BuyItemReport(ReturnDelegate del, string uId, int itemId, float price, int count, string userInfo)
    {
        string mod = "payment";
        // The platform is part of the action name, and BuyItemReportDel rebuilds it from
        // Global.platform at response time. Global.platform must therefore not change between send
        // and reply, or the lookup finds nothing.
        string act = "buyItemReport" + Global.platform;

        SaveRequest(mod, act, del);

        PurchaseReportVO report = new PurchaseReportVO();

        report.itemId = itemId.ToString();
        report.price = price.ToString();
        report.count = count.ToString();

        // Matching ignores case: "android" or "ANDROID" gives 1, "ios" gives 0, and any other
        // platform leaves platformType unset.
        if (Global.platform.ToLower() == "Android".ToLower())
        {
            report.platformType = "1";
        }
        else if (Global.platform.ToLower() == "IOS".ToLower())
        {
            report.platformType = "0";
        }

        report.userInfo = userInfo;

        CallAPI(mod, act, JsonMapper.ToJson(report), BuyItemReportDel);
    }

    private static void BuyItemReportDel(APIInfo info)
    {
        CallBack("payment", "buyItemReport" + Global.platform, info);
    }

    public static void ConfirmPurchase(ReturnDelegate del, string uId, string nonce, string orderId, string orderTime)
    {
        string mod = "payment";
        string act = "confirmedByFE" +  Global.platform;

        GameAPIInfo saveInfo = GetRequest(mod, act);

        PurchaseConfrimVO confirm = new PurchaseConfrimVO();
        confirm.nonce = nonce;
        confirm.orderId = orderId;
        confirm.orderTime = orderTime;

        // Registered under confirmedByFE plus the platform, which ConfirmedPurchaseDel must
        // rebuild the same way.
        SaveRequest(mod, act, del);

        CallAPI(mod, act, JsonMapper.ToJson(confirm), ConfirmedPurchaseDel);
    }


    private static void ConfirmedPurchaseDel(APIInfo info)
    {
        CallBack("payment", "confirmedByFE" + Global.platform, info);
    }

    public static void DebugUser(ReturnDelegate del, string uId)
    {
        string mod = "debug";
        string act = "debugUser";

        SaveRequest(mod, act, del);

        CallAPI(mod, act, JsonMapper.ToJson(null), DebugUserDel);
    }

    public static void DebugUserDel(APIInfo info)
    {
        CallBack("debug", "debugUser", info);
    }

    public static void Log(string uId, string log)
    {
        string mod = "user";
        string act = "writeLog";

        // No delegate is passed, so nothing is registered and the reply is not routed to any
        // caller.
        CallAPI(mod, act, JsonMapper.ToJson(new LogVO(log)), null);
    }

    public static void BuyItemByCash(int type, int count, int price, int targetId)
    {
        string mod = "payment";
        string act = "buyItemByCash";

        BuyItemVO bi = new BuyItemVO();
        bi.type = type;
        bi.count = count;
        bi.price = price;
        bi.targetId = targetId;

        // Like Log, this records no entry in requestList, so no caller hears of the result.
        CallAPI(mod, act, JsonMapper.ToJson(bi), null);
    }

    public static void DownloadUserData(ReturnDelegate del)
    {
        string mod = "user";
        string act = "loadUserInfo";

        SaveRequest(mod, act, del);

        // Sends no payload beyond the uid that CallAPI attaches.
        CallAPI(mod, act, null, DownloadUserDataDel);
    }
    private static void DownloadUserDataDel(APIInfo info)
    {
        CallBack("user", "loadUserInfo", info);
    }
    /// <summary>
    /// Copies each scalar field across and parses the four JSON-string fields back into lists and a
    /// powerup object. The userAbility string becomes userAbilities.
    /// </summary>
    public static UserVO UserAPIToUserVO(UserAPIVO user)
    {
        UserVO newUser = new UserVO();

        newUser.level = user.level;
        newUser.coin = user.coin;
        newUser.cash = user.cash;
        newUser.xp = user.xp;

        newUser.earnCoins = user.earnCoins;
        newUser.loseCoins = user.loseCoins;
        newUser.earnItems = user.earnItems;
        newUser.loseItems = user.loseItems;

        newUser.unlockMonsters = user.unlockMonsters;
        newUser.completeCheckList = user.completeCheckList;
        newUser.completeJackpot = user.completeJackpot;
        newUser.completeFortuneSpins = user.completeFortuneSpins;
        newUser.completeSpecialBonus = user.completeSpecialBonus;

        newUser.totalBullet = user.totalBullet;
        newUser.currentMissBullet = user.currentMissBullet;
        newUser.totalMissBullet = user.totalMissBullet;

        newUser.loginTimes = user.loginTimes;
        newUser.loginData = user.loginData;
        newUser.totalOnlineTime = user.totalOnlineTime;
        newUser.lastTotalOnlineTime = user.lastTotalOnlineTime;
        newUser.continuousLoginDay = user.continuousLoginDay;

        newUser.userMode = user.userMode;
        newUser.newerHelp = user.newerHelp;
        newUser.userVersion = user.userVersion;
        newUser.isRate = user.isRate;
        newUser.firstPlayTime = user.firstPlayTime;
        newUser.numberKilledBoss = user.numberKilledBoss;

        //4条简单道具数据
        #region 4条简单道具数据
        newUser.userItems = JsonMapper.ToObject<List<UserItemVO>>(user.userItems);

        //5条能力信息
        newUser.userAbilities = JsonMapper.ToObject<List<UserAbility>>(user.userAbility);

        //UserPowerupVO301条弹出道具信息
        newUser.userPowerups = JsonMapper.ToObject<UserPowerupVO>(user.userPowerups);

        //8条击杀怪物记录 0以上
        newUser.killRecords = JsonMapper.ToObject<List<KillMonsterVO>>(user.killRecords);
        #endregion

        return newUser;
    }

    /// <summary>
    /// Reverse of UserAPIToUserVO: scalars are copied, and the item, ability, powerup and
    /// kill-record collections are serialized to JSON strings. A save therefore sends them as text
    /// inside the outer JSON.
    /// </summary>
    public static UserAPIVO UserVOToUserAPI(UserVO user)
    {
        UserAPIVO newUser = new UserAPIVO();

        // Takes the uid cached by CallAPI rather than a value from the UserVO.
        newUser.uid = uid;

        newUser.level = user.level;
        newUser.coin = user.coin;
        newUser.cash = user.cash;
        newUser.xp = user.xp;

        newUser.earnCoins = user.earnCoins;
        newUser.loseCoins = user.loseCoins;
        newUser.earnItems = user.earnItems;
        newUser.loseItems = user.loseItems;

        newUser.unlockMonsters = user.unlockMonsters;
        newUser.completeCheckList = user.completeCheckList;
        newUser.completeJackpot = user.completeJackpot;
        newUser.completeFortuneSpins = user.completeFortuneSpins;
        newUser.completeSpecialBonus = user.completeSpecialBonus;

        newUser.totalBullet = user.totalBullet;
        newUser.currentMissBullet = user.currentMissBullet;
        newUser.totalMissBullet = user.totalMissBullet;

        newUser.loginTimes = user.loginTimes;
        newUser.loginData = user.loginData;
        newUser.totalOnlineTime = user.totalOnlineTime;
        newUser.lastTotalOnlineTime = user.lastTotalOnlineTime;
        newUser.continuousLoginDay = user.continuousLoginDay;

        newUser.userMode = user.userMode;
        newUser.newerHelp = user.newerHelp;
        newUser.userVersion = user.userVersion;
        newUser.isRate = user.isRate;
        newUser.firstPlayTime = user.firstPlayTime;
        newUser.numberKilledBoss = user.numberKilledBoss;

        //4条简单道具数据
        #region 4条简单道具数据
        newUser.userItems = JsonMapper.ToJson(user.userItems);

        //5条能力信息
        newUser.userAbility = JsonMapper.ToJson(user.userAbilities);
        
        //UserPowerupVO301条弹出道具信息
        newUser.userPowerups = JsonMapper.ToJson(user.userPowerups);

        //8条击杀怪物记录 0以上
        newUser.killRecords = JsonMapper.ToJson(user.killRecords);
        #endregion

        return newUser;
    }
}
