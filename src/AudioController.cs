using UnityEngine;

/// <summary>
/// The game's sound player: the looping background music and one-shot sound effects, switched by the settings.
/// </summary>
public class AudioController : UBehaviour
{
	public static AudioController Instance { get; private set; }

	private AudioSource music;

	private string musicName = Config.AUDIO_MAIN1;

	void Awake()
	{
		Instance = this;
		music = gameObject.AddComponent<AudioSource>();
		music.loop = true;
		AddListener("set_music", _OnSetMusic);
		AddListener("set_sound", _OnSetSound);
		AddListener("boss_coming", _OnBossComing);
		AddListener("boss_disappeared", _OnBossDisappeared);
		AddListener("game_start", _OnGameStart);
	}

	void Start()
	{
		PlayMusic(Config.AUDIO_MAIN1);
	}

	public void AddSound(string soundName)
	{
		AddSound(soundName, 0);
	}

	/// <summary>
	/// Plays the clip once after delay seconds (a SoundView that destroys itself), unless sound effects are off.
	/// </summary>
	public void AddSound(string soundName, float delay)
	{
		if (Global.UserData != null && !Global.UserData.openSoundEffect)
			return;
		GameObject go = new GameObject(soundName);
		go.transform.parent = transform;
		go.AddComponent<AudioSource>().clip = Load(soundName);
		SoundView view = go.AddComponent<SoundView>();
		view.playOnStart = true;
		view.delayTime = delay;
	}

	/// <summary>
	/// Switches to the named music (kept playing when it already is), or stops the music while it is switched off.
	/// </summary>
	private void PlayMusic(string name)
	{
		bool change = name != musicName;
		musicName = name;
		if (Global.UserData != null && !Global.UserData.openMainMusic)
			music.Stop();
		else if (change || !music.isPlaying)
			StartMusic();
	}

	private void StartMusic()
	{
		music.clip = Load(musicName);
		music.Play();
	}

	private AudioClip Load(string name)
	{
		return Resources.Load("Audio/" + name, typeof(AudioClip)) as AudioClip;
	}

	private void _OnSetMusic(object data)
	{
		if ((bool)data)
			StartMusic();
		else
			music.Stop();
	}

	/// <summary>
	/// Switching sound off also cuts the sounds still playing or waiting.
	/// </summary>
	private void _OnSetSound(object data)
	{
		if (!(bool)data)
			foreach (SoundView view in GetComponentsInChildren<SoundView>())
				view.Destroy();
	}

	private void _OnBossComing(object data)
	{
		PlayMusic(Config.AUDIO_BOSS_Music);
	}

	private void _OnBossDisappeared(object data)
	{
		PlayMusic(Config.AUDIO_MAIN1);
	}

	/// <summary>
	/// The user's settings are loaded by now: apply the music switch.
	/// </summary>
	private void _OnGameStart(object data)
	{
		PlayMusic(musicName);
	}
}
