/*
 * A collectible coin. When a player enters it, the coin plays its eat animation and flies toward
 * the object tagged CoinDest. When it touches a collider on layer 4, it adds to the game's coin,
 * score and coin-price counters and destroys itself. It also destroys itself once RemoveTime
 * seconds have passed.
 */
using UnityEngine;
using System.Collections;

public class GoldCoin : MonoBehaviour {
	public int CoinValue = 1;
	public float FlySpeed = 1f;
	public bool IsEatAniStop;
	public float RemoveTime = 15f;

	private bool m_Flied;
	private bool m_IsNeedFly;

	private Animator m_Ani;
	private Transform m_Trans;
	private bool m_Destroyed;

	// Use this for initialization
	void Start () {
		m_Ani = GetComponentInChildren<Animator> ();

		m_Trans = GetComponent<Transform> ();
	}
	
	// Update is called once per frame
	void Update () {
		// m_Flied starts the flight only once, even if PlayerEntered is called again.
		if (!m_Flied && m_IsNeedFly) {
			m_Flied = true;

			flyToPoint();
		}

		RemoveTime -= Time.deltaTime;
		if (RemoveTime < 0) {
			Destroy (gameObject);
		}
	}

	public void PlayCoinSound()
	{
		if(audio)
			audio.Play ();
	}

	public void Scored()
	{
		// Lets sibling components, such as OverCoin, react before this object is destroyed.
		SendMessage ("CoinEaten", SendMessageOptions.DontRequireReceiver);

        m_Destroyed = true;

        Game.Singleton.Coin += CoinValue;

        // score by levels
        int scoreToAdd;
        if (Game.Singleton.LevelObj)
        {
            // The points for a coin equal the current level number, or 100 when no level is
            // loaded, and both Score and CoinPrice grow by that amount; for example, on level 3
            // each coin adds 3.
            scoreToAdd = Game.Singleton.LevelObj.Level;
        }
        else
            scoreToAdd = 100;
        Game.Singleton.Score += scoreToAdd;

        Game.Singleton.CoinPrice += scoreToAdd;

        Destroy(gameObject);
	}

	public void PlayerEntered()
	{
		if (m_Ani != null)
		{

			if (IsEatAniStop)
				m_Ani.enabled = false;
			else
				m_Ani.Play("Default");

			m_IsNeedFly = true;
		}

	}

	void flyToPoint()
	{
		// Uses the world origin when no CoinDest object exists.
		Vector3 destPos = new Vector3();
		GameObject dest = GameObject.FindGameObjectWithTag ("CoinDest");
		if (dest != null)
		{
			destPos = dest.GetComponent<Transform>().position;
		}

		StartCoroutine (flying (destPos));
	}

	IEnumerator flying(Vector3 pos) {
		
		while(!m_Destroyed)
		{

			// Lerping by deltaTime times FlySpeed covers a share of the remaining gap each frame,
			// so the coin slows as it nears the target; the loop ends when Scored sets
			// m_Destroyed.
			m_Trans.position = Vector3.Lerp(m_Trans.position, pos, Time.deltaTime * FlySpeed);
			
			yield return new WaitForEndOfFrame();
		}
	}

	void OnTriggerEnter(Collider c)
	{
		if(c.gameObject.layer == 4)
		{
			Scored();
		}
	}
}
