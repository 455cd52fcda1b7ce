using UnityEngine;

public class LevelLoader : MonoBehaviour {
	public string LevelName;

	public float AutoStartTime = 0;

	private float m_Time;
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		if (AutoStartTime > 0) {
			m_Time += Time.deltaTime;
			// Fires once: clearing AutoStartTime stops the countdown after the timeout.
			if (m_Time > AutoStartTime) {
				AutoStartTime = 0;
				Game.Singleton.FadeLoadLevel (LevelName);
			}
		}
	}

	void OnTriggerEnter(Collider c)
	{
		// Any collider entering loads, with no layer check.
		Game.Singleton.FadeLoadLevel (LevelName);
    }
}
