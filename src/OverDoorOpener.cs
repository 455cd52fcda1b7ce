/*
 * Opens the door when a layer-10 object hits it, but only if no box was collected this run, and
 * then disables itself so this happens once. After LightDelay it shows the light, turns off the
 * door collider and stops the shake.
 */
using UnityEngine;
using System.Collections;

public class OverDoorOpener : MonoBehaviour {
	public GameObject DoorLight;
	public Animator DoorAni;
	public Collider DoorColli;
	public float LightDelay = 0.3f;

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}

	void OnCollisionEnter(Collision c)
	{
		if (enabled && c.collider.gameObject.layer == 10 && !Game.Singleton.CurrHaveBox) {
			DoorAni.SetBool ("IsOpen", true);

			Game.Singleton.MainPlayer.StartCoroutine (lightShow ());

			enabled = false;

			ScreenShake.isshakeCamera = true;
		}
	}

	IEnumerator lightShow()
	{
		yield return new WaitForSeconds (LightDelay);

		DoorLight.SetActive (true);
		DoorColli.enabled = false;

		ScreenShake.isshakeCamera = false;
	}
}
