using UnityEngine;

public class ClearLoadLevel : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Runs once, each time this scene starts.
        Game.Singleton.ResetLoad();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
