/*
 * When a layer-10 object enters, it plays the eat animation. On CoinEaten it opens the door,
 * shakes the screen and records the box for this run and in PlayerPrefs; after LightDelay it shows
 * the light, turns off the door collider and stops the shake.
 */
using UnityEngine;
using System.Collections;

public class OverCoin : MonoBehaviour {
	public GameObject DoorLight;
	public Animator DoorAni;
	public Collider DoorColli;
	public float LightDelay = 0.3f;

	// Use this for initialization
	void Start () 
	{
	}

	void CoinEaten()
	{
		DoorAni.SetBool ("IsOpen", true);

		ScreenShake.isshakeCamera = true;

		Game.Singleton.CurrHaveBox = true;
		Game.Singleton.HaveBox = true;

		// the coin is destroyed, so run on the player
		Game.Singleton.MainPlayer.StartCoroutine (lightShow ());
	}

	IEnumerator lightShow()
	{
		yield return new WaitForSeconds (LightDelay);

		DoorLight.SetActive (true);
		DoorColli.enabled = false;

		ScreenShake.isshakeCamera = false;
	}

	void OnTriggerEnter(Collider c)
	{
		if (c.gameObject.layer == 10) {
			GetComponentInChildren<Animator> ().SetTrigger ("TrEat");
		}
	}
}
