/*
 * Ceiling that fires its nested TrChange animation once the level reaches ChangeLevel, and can
 * swap itself for a spawned crashed copy and back.
 */
using UnityEngine;

public class Ceiling : MonoBehaviour {

    public int ChangeLevel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Game.Singleton.LevelObj.Level == ChangeLevel) {
            ChangeLevel = -1;
            transform.GetChild(0).GetChild(0).GetComponentInChildren<Animator>().SetTrigger("TrChange");
        }
    }

    public GameObject CrashCeiling;

    private GameObject m_CrashedObj;

    public void Crash() {
        GetComponent<Animator>().Play("Hidden");
        m_CrashedObj = Instantiate(CrashCeiling, GetComponent<Transform>().position, Quaternion.identity) as GameObject;
    }

    public void Down() {
        GetComponent<Animator>().Play("Down");
        // Destroys only the copy from the latest Crash call.
        Destroy(m_CrashedObj);
    }
}
