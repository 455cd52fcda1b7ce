/*
 * On supported platforms, starts the ad service with debug logging, then polls each frame until an
 * ad is ready and shows it once.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

public class UAds : MonoBehaviour {

    void Awake() {
        if (Advertisement.isSupported) {
            Advertisement.debugLevel = Advertisement.DebugLevel.Debug;
            Advertisement.Initialize("YOUR_GAME_ID", false);

            StartCoroutine(showAdv());
        }
    }

    IEnumerator showAdv() {
        while (!Advertisement.IsReady()) {
            yield return null;
        }

        Advertisement.Show();
    }

    // Update is called once per frame
    void Update () {
	}
}
