/*
 * Holds one shared game state, reached through Singleton: the play mode, the two players, the
 * loaded level and counters for the current run. Score, HighScore, HaveBox and HighLevel read and
 * write PlayerPrefs and save on every set. Each Player calls LoadLevel, and the first call that
 * passes the mode checks instantiates the level and sets the loaded flag. Later calls return null
 * until Reset, ResetLoad or GameOver clears that flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game {
	public int ForceLevelSeed;
	public int Tick;
	public int CoinPrice;
	public int Coin;
	public bool IsAdvPlug;
	public bool IsGameOver;
	public BoardLooper LevelObj;
	public Player P1;
	public Player GhostP2;
	public PlayType GameType;
	public bool CurrHaveBox;

	private bool m_IsLevelLoaded;

	/// <summary>
	/// Protected, so other code reaches the single instance through Singleton; it also keeps the
	/// device screen from sleeping.
	/// </summary>
	protected Game()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// The nested holder's static initializer builds the one instance, and this property only
	/// returns it.
	/// </summary>
	public static Game Singleton
	{
		get { return LazyHolder.Instance; }
	}

	/// <summary>
	/// The ghost player is the main one only in Ghost mode; in P1 and P1Ghost modes it is P1.
	/// </summary>
	public Player MainPlayer
	{
		get
		{
			if (GameType == PlayType.Ghost)
				return GhostP2;

			return P1;
		}
	}

	public int Score
	{
		get { return PlayerPrefs.GetInt ("Score", 0); }
		set
		{
			PlayerPrefs.SetInt ("Score", value);
			PlayerPrefs.Save ();
		}
	}

	public int HighScore
	{
		get { return PlayerPrefs.GetInt ("HighScore", 0); }
		set
		{
			PlayerPrefs.SetInt ("HighScore", value);
			PlayerPrefs.Save ();
		}
	}

	public bool HaveBox
	{
		// PlayerPrefs has no bool, so the flag is stored as 1 or 0 and any other stored int reads
		// as false.
		get { return PlayerPrefs.GetInt ("HaveBox", 0) == 1; }
		set
		{
			PlayerPrefs.SetInt ("HaveBox", value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

	public int HighLevel
	{
		get { return PlayerPrefs.GetInt ("HighLevel", 0); }
		set
		{
			PlayerPrefs.SetInt ("HighLevel", value);
			PlayerPrefs.Save ();
		}
	}

	public bool LevelLoaded
	{
		get { return m_IsLevelLoaded; }
	}

	public void Reset()
	{
		m_IsLevelLoaded = false;
	}

	/// <summary>
	/// Stores p as P1 when its object is on layer 10, otherwise as GhostP2, and then loads the
	/// level only if the mode lets this player do so. For example, in Ghost mode the layer-10
	/// player is hidden and gets null, while the other player loads the level. In P1Ghost mode P1
	/// loads it, and the ghost has RtHP cleared.
	/// </summary>
	public GameObject LoadLevel(Player p, int seed)
	{
		if (p.gameObject.layer == 10) {
			P1 = p;

			if (GameType != PlayType.P1) {
				if (GameType == PlayType.Ghost)
					p.gameObject.SetActive (false);

				return null;
			}
		} else {
			GhostP2 = p;

			if (GameType == PlayType.P1) {
				p.gameObject.SetActive (false);
				return null;
			}

			if (GameType == PlayType.P1Ghost)
				p.RtHP = null;
		}

		// only load once
		if (m_IsLevelLoaded)
			return null;

		BoardLooper.CurrentLayer = 0;
		m_IsLevelLoaded = true;

		ForceLevelSeed = seed;

		// p.LevelPrefab is a Resources path, and renaming the copy removes Unity's "(Clone)"
		// suffix.
		GameObject prefab = Resources.Load<GameObject> (p.LevelPrefab);
		GameObject level = (GameObject)Object.Instantiate (prefab);
		level.name = prefab.name;

		LevelObj = level.GetComponentInChildren<BoardLooper> ();
		// The main player's label is set first; connectUI then replaces it with the scene's
		// UICanvas/LbLevel text if that object exists.
		LevelObj.LbLevel = MainPlayer.LevelLabel;

		connectUI ();

		Tick = 0;

		return level;
	}

	void connectUI()
	{
		if (LevelObj != null) {
			GameObject lbObj = GameObject.Find ("UICanvas/LbLevel");
			if (lbObj != null) {
				Text lb = lbObj.GetComponent<Text> ();
				LevelObj.LbLevel = lb;
			}
		}
	}

	public bool IsMainPlayer(Player p)
	{
		// XOR flips the answer in Ghost mode. For example, with GameType Ghost and p == GhostP2
		// the result is false ^ true = true, and with P1 in Ghost mode it is true ^ true = false.
		return (p == P1) ^ (GameType == PlayType.Ghost);
	}

	public void ResetLoad()
	{
		m_IsLevelLoaded = false;
	}

	public void GameOver(Player p)
	{
		// Clears the load flag so the next LoadLevel builds a new level; only the main player's
		// game over changes the scene.
		ResetLoad ();

		if (IsMainPlayer (p)) {
			Application.LoadLevel ("patchUI_ static_");
		}
	}

	/// <summary>
	/// Spawns a ScreenFader from Resources and passes it the scene name; a time of zero or less
	/// keeps the fader's own default.
	/// </summary>
	public void FadeLoadLevel(string name, float fadeIn = 0, float fadeOut = 0, bool pause = true)
	{
		GameObject faderObj = (GameObject)Object.Instantiate (Resources.Load<GameObject> ("Etc/ScreenFader"));
		ScreenFader fader = faderObj.GetComponentInChildren<ScreenFader> ();

		fader.LoadLevelName = name;

		if (fadeIn > 0)
			fader.FadeInTime = fadeIn;

		if (fadeOut > 0)
			fader.FadeOutTime = fadeOut;

		fader.GamePause = pause;
	}

	private static class LazyHolder
	{
		public static readonly Game Instance = new Game ();
	}

	public enum PlayType
	{
		P1 = 1,
		Ghost = 2,
		P1Ghost = 3,
	}
}
