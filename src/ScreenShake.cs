/*
 * Jitters this transform's local position while the static isshakeCamera flag is on; Totem.TurnOn
 * and TurnOff set that flag.
 */
using UnityEngine;

public class ScreenShake : MonoBehaviour {

	// Use this for initialization
    float frameTime;
    public static bool isshakeCamera = false;
    float fpsR = 0.05f;
    float shakeDelta = 0.1f;
    System.Random m_Ran;
    Transform owner;
    void Start () {
        // A static field survives scene changes, so it is cleared at start.
        isshakeCamera = false;
        m_Ran = new System.Random();
        owner = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (isshakeCamera)
        {
            frameTime += Time.deltaTime;
            if (frameTime > fpsR)
            {
                frameTime = 0.0f;
                // After each 0.05 s of scaled time, picks a new x,y offset within ±shakeDelta
                // (±0.1), with z at 0.
                owner.localPosition = new Vector3(shakeDelta * (-1f + 2f * (float)m_Ran.NextDouble()), shakeDelta * (-1f + 2f * (float)m_Ran.NextDouble()));
            }
        }
        else
        {
            owner.localPosition = Vector3.zero;
            isshakeCamera = false;
        }
	}
}
