/*
 * Boots the game from a Unity scene. On Start it picks the API and config URLs for the chosen run
 * mode, publishes inspector settings and cameras into Global, then opens the cover screen. The
 * rest is a chain of callbacks: the cover tap starts a version check, and a passing check loads
 * configs and local data. On a first login the player may be offered the server's saved user data,
 * and the cover's ready callback finally runs LoadGame. The static loadingProgress goes from 0.2
 * at the version check to 1 once the game is loaded.
 */
using UnityEngine;
using LitJson;

public class Entrance : UBehaviour {

	/// <summary>
	/// Chooses which server set InitMode wires up: Local builds URLs from localServer, and the
	/// other two use fixed hosts.
	/// </summary>
	public enum RUNNING_MODE
	{
		Local,	// 纯本地开发模式
		Debug,	// 本地服务器接口模式,用于调试
		Release, //正式环境
	}

	public RUNNING_MODE runMode;
	public string gameVersion;
	public string localServer = "192.168.1.112";

    public string platform = "Android";
    public float pictureQuality = 0.5f;

	public Camera gameCamera;
	public Camera guiCamera;
	public Camera backgroundCamera;

	/// <summary>
	/// Shared loading fraction: LoadConfig sets it to 0.2 and LoadGame sets it to 1, and nothing
	/// here sets values in between.
	/// </summary>
	public static float loadingProgress;

	void Start()
	{
        Log("Network : " + Application.internetReachability);
        DordeTix.Create("load-start");
		// InitMode runs first so Global.platform and the server URLs are in place before the
		// loading chain that Init starts can use them.
		InitMode();
		Init();
	}

	private void InitMode()
	{
		// An empty inspector value leaves Global.gameVersion as it was, and UpdateUserData later
		// stamps that value into the user data.
		if (!string.IsNullOrEmpty(gameVersion))
			Global.gameVersion = gameVersion;
        
		Global.platform = platform;

		// The platform name is lowercased into each path, so "Android" yields a coinpusher_android
		// segment. Only Local adds uid=1 to the config check URL, and a run mode outside the three
		// cases leaves the URLs untouched.
		switch (runMode)
		{
		case RUNNING_MODE.Local:
				API.apiUrl = "http://" + localServer + "/coinpusher_"  + Global.platform.ToLower() + "/api/coinpusher.php";
                Version.postUrl = "http://" + localServer + "/coinpusher_" + Global.platform.ToLower() + "/api/checkConfig.php?uid=1&is_md5=1";
                Version.fileUrl = "http://" + localServer + "/coinpusher_" + Global.platform.ToLower() + "/config/var/";
			break;
		case RUNNING_MODE.Debug:
				API.apiUrl = "http://203.0.113.10/coinpusher_" + Global.platform.ToLower() + "/api/coinpusher.php";
                Version.postUrl = "http://203.0.113.10/coinpusher_" + Global.platform.ToLower() + "/api/checkConfig.php?is_md5=1";
                Version.fileUrl = "http://203.0.113.10/coinpusher_" + Global.platform.ToLower() + "/config/var";
			break;
		case RUNNING_MODE.Release:
				API.apiUrl = "https://game-server.example/coinpusher_" + Global.platform.ToLower() + "/api/coinpusher.php";
                Version.postUrl = "https://game-server.example/coinpusher_" + Global.platform.ToLower() + "/api/checkConfig.php?is_md5=1";
                Version.fileUrl = "https://game-server.example/coinpusher_" + Global.platform.ToLower() + "/config/var";
			break;
		}
	}

	private void Init()
	{
        Global.pictureQuality = pictureQuality;
		Global.GameCamera = gameCamera;
		Global.GameCamera.gameObject.SetActive(true);
		Global.GUICamera = guiCamera;
        Global.BackgroundCamera = backgroundCamera;

		GameConfig.LoadingTips();

        // Both controllers are added here, ahead of the GUIController.Instance calls that follow.
        gameObject.AddComponent<GUIController>();
        gameObject.AddComponent<AudioController>();
        
        GUIController.Instance.OnCoverOpen();

        UnityFactory.Loading();

		UICoverView cover = GUIController.Instance.coverObject.GetComponent<UICoverView>();
		cover.Init();
		// Nothing more happens until the player taps the cover, and that tap starts LoadConfig and
		// the rest of the load chain.
		cover.tapStartCallBack += LoadConfig;
	}

	private void LoadConfig(object obj)
	{
        loadingProgress = 0.2f;
		// Reuses the existing Version component on retries, since the alert in LoadConfigComplete
		// calls LoadConfig again.
		if (Global.version == null)
			Global.version = gameObject.AddComponent<Version>();
		
		Global.version.VersionCheck(LoadConfigComplete);
	}

	private void LoadConfigComplete(APIInfo api)
	{
		// Proceeds when the check returns code 0, or when loading tips are already present even
		// though the check failed. Otherwise the alert's callback reruns LoadConfig.
		if (api.code == 0 || GameConfig.tipsList.Count > 0)
		{
            GameConfig.LoadingConfigs();
            LoadData();
		}
		else
		{
            GUIController.Instance.OnAlertOpen("Please check internet to load the latest game data! ", LoadConfig);
        }
	}

	private void LoadData()
	{
        UnityFactory.LoadData();

        // A loginTimes of 0 means UpdateUserData has never counted a login on this data. A server
        // copy is fetched only then, and only when some network is reachable; otherwise the cover
        // goes straight to ready.
        if (Global.UserData.loginTimes == 0 && Application.internetReachability != NetworkReachability.NotReachable)
        {
            GameAPI.DownloadUserData(DownloadUserData);
        }
        else
        {
            GUIController.Instance.OnCoverReady(LoadGame);
        }
	}
    
    private JsonData serverUserData;
    private void DownloadUserData(APIInfo info)
    {
        // A null response, missing jsonData or an empty object all count as no server save and
        // fall through to the local data.
        if (info == null || info.jsonData == null || info.jsonData.Count == 0)
        {
            GUIController.Instance.OnCoverReady(LoadGame);
        }
        else
        {
            GUIController.Instance.OnConfirmOpen("Your local UserData has been missing,whether to download latest saved data from server?", LoadServerData, CancelLoadServerData);
            // Kept for LoadServerData, which reads it when the player accepts the prompt.
            serverUserData = info.jsonData;
        }        
    }

    /// <summary>
    /// Builds a fresh UserVO from the server JSON: each scalar is read by key, turned to text and
    /// parsed as an int, so a value of 12 arrives as "12" and becomes 12. Keys mostly match field
    /// names, but completeJackPot feeds completeJackpot and userAbility feeds userAbilities.
    /// </summary>
    private void LoadServerData(object obj)
    {
        UserVO newUser = new UserVO();
        JsonData j = serverUserData;

        newUser.level = int.Parse(j["level"].ToString());
        newUser.coin = int.Parse(j["coin"].ToString());
        newUser.cash = int.Parse(j["cash"].ToString());
        newUser.xp = int.Parse(j["xp"].ToString());
        
        newUser.earnCoins= int.Parse(j["earnCoins"].ToString());
        newUser.loseCoins= int.Parse(j["loseCoins"].ToString());
        newUser.earnItems= int.Parse(j["earnItems"].ToString());
        newUser.loseItems= int.Parse(j["loseItems"].ToString());
        
        newUser.unlockMonsters = j["unlockMonsters"].ToString();
        newUser.completeCheckList= j["completeCheckList"].ToString();
        newUser.completeJackpot = int.Parse(j["completeJackPot"].ToString());
        newUser.completeFortuneSpins = int.Parse(j["completeFortuneSpins"].ToString());
        newUser.completeSpecialBonus= int.Parse(j["completeSpecialBonus"].ToString());
        
        newUser.totalBullet = int.Parse(j["totalBullet"].ToString());
        newUser.currentMissBullet = int.Parse(j["currentMissBullet"].ToString());
        newUser.totalMissBullet = int.Parse(j["totalMissBullet"].ToString());
        
        newUser.loginTimes = int.Parse(j["loginTimes"].ToString());
        newUser.loginData = int.Parse(j["loginData"].ToString());
        newUser.totalOnlineTime= int.Parse(j["totalOnlineTime"].ToString());
        newUser.lastTotalOnlineTime = int.Parse(j["lastTotalOnlineTime"].ToString());
        newUser.continuousLoginDay= int.Parse(j["continuousLoginDay"].ToString());
        
        newUser.userMode= j["userMode"].ToString();
        newUser.newerHelp = int.Parse(j["newerHelp"].ToString());
        newUser.userVersion = j["userVersion"].ToString();
        newUser.isRate = int.Parse(j["isRate"].ToString());
        newUser.firstPlayTime = int.Parse(j["firstPlayTime"].ToString());
        newUser.numberKilledBoss= int.Parse(j["numberKilledBoss"].ToString());

        //4条简单道具数据
        #region 4条简单道具数据
        newUser.userItems = JsonMapper.ToObject<System.Collections.Generic.List<UserItemVO>>(j["userItems"].ToString());

        //5条能力信息
        newUser.userAbilities = JsonMapper.ToObject<System.Collections.Generic.List<UserAbility>>(j["userAbility"].ToString());

        //UserPowerupVO301条弹出道具信息
        newUser.userPowerups = JsonMapper.ToObject<UserPowerupVO>(j["userPowerups"].ToString());

        //8条击杀怪物记录 0以上
        newUser.killRecords = JsonMapper.ToObject<System.Collections.Generic.List<KillMonsterVO>>(j["killRecords"].ToString());
        #endregion

        // Replaces the whole Global.UserData object, so local values are discarded rather than
        // merged.
        Global.UserData = newUser;
        GUIController.Instance.OnCoverReady(LoadGame);
        
    }

    /// <summary>
    /// Declining keeps the local data and continues the same way as an empty server response.
    /// </summary>
    private void CancelLoadServerData(object obj)
    {
        GUIController.Instance.OnCoverReady(LoadGame);
    }
    
    /// <summary>
    /// Runs in the first LoadGame, before GameController exists, to stamp the version and count
    /// the login.
    /// </summary>
    private void UpdateUserData()
    {
        Global.UserData.userVersion = Global.gameVersion;
        Global.UserData.loginTimes++;
        // Copies the current totalOnlineTime into lastTotalOnlineTime at each counted login.
        Global.UserData.lastTotalOnlineTime = Global.UserData.totalOnlineTime;

        Global.TutorialShoot = false;

        // A stored loginData that differs from today's value marks a new day: the date is updated
        // and dailyKillMonster restarts at 0.
        if (UTime.GetToday() != Global.UserData.loginData)
        {
            Global.UserData.loginData = UTime.GetToday();
            Global.UserData.dailyKillMonster = 0;
        }

        // A lastBonusDay earlier than today resets continuousBonusTimes. For example, lastBonusDay
        // 5 with today 6 gives 0, while 6 with today 6 keeps the count.
        if (Global.UserData.lastBonusDay < UTime.GetToday())
        {
            Global.UserData.continuousBonusTimes = 0;
        }
    }

	private void LoadGame(object obj)
	{
		// Guard so a second LoadGame call does not count the login again, add a second
		// GameController or preload again.
		if (gameObject.GetComponent<GameController>() == null)
        {
            UpdateUserData();
            gameObject.AddComponent<GameController>();
            DordeTix.Create("load-OK");
            UIGameRoot.PreLoad();
        }
        // Runs on every call, including repeat calls that the guard above skips.
        loadingProgress = 1;
	}
}
