/*
 * Loading screen that requests each path in PreloadPrefabs in turn, then ticks every toggle and
 * shows and selects ConfirmBtn. The advertisement steps run only when m_HasAdv is true.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class LoadingUI : MonoBehaviour {
	public Toggle[] LoadedToggle;
	public Button ConfirmBtn;
	public string[] PreloadPrefabs;

	public GameObject Logo;

	private bool m_HasAdv;


	// Use this for initialization
	void Start () 
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Hidden until preloading finishes, so the player cannot go on early.
		ConfirmBtn.gameObject.SetActive (false);

		m_HasAdv = false;
		if (m_HasAdv) {
			Advertisement.debugLevel = Advertisement.DebugLevel.Debug;
			Advertisement.Initialize ("YOUR_GAME_ID", false);
		}

		StartCoroutine (init ());
	}

	IEnumerator init()
	{
		foreach (var go in PreloadPrefabs) {
			
			ResourceRequest op = Resources.LoadAsync (go);

			// Moves to the next path once progress reaches 0.9, without waiting for isDone.
			while(op.progress < 0.9f)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		foreach (var tg in LoadedToggle) {
			tg.isOn = true;
		}

		ConfirmBtn.gameObject.SetActive (true);

		while (m_HasAdv && !Advertisement.IsReady ()) {
			yield return null;
		}

		if (m_HasAdv) {
			Advertisement.Show ();
		}

        ConfirmBtn.Select();
	}

	// Update is called once per frame
	void Update () 
	{
	}
}
