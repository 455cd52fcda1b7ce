using UnityEngine;

public class GameStart : MonoBehaviour {
	public Game.PlayType GameType;

	public void LoadLevel(int pt)
	{
		// pt must match a PlayType value: 1, 2 or 3.
		Game.Singleton.GameType = (Game.PlayType)pt;

		Application.LoadLevel (1);
	}

    // Use this for initialization
    void Awake()
    {

        // Each fresh start clears the run's score, coins, coin points, game over and box; HighScore is
        // left alone.
        Game.Singleton.GameType = GameType;

        Game.Singleton.Score = 0;
        Game.Singleton.Coin = 0;
        Game.Singleton.CoinPrice = 0;
        Game.Singleton.IsGameOver = false;
        Game.Singleton.CurrHaveBox = false;

    }
    void Start () 
	{
        ScreenShake.isshakeCamera = false;
	}
	
	// Update is called once per frame
	void Update () 
	{

	}
}
