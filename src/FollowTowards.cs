/*
 * Points this object's forward axis at Target each frame, optionally for only DisableTime seconds;
 * the static Following flag pauses every instance at once.
 */
using UnityEngine;

public class FollowTowards : MonoBehaviour {

    public static bool Following;

    private bool IsStopable;
    public float DisableTime = 2;
    private Transform m_Trans;

    public Transform Target;
	// Use this for initialization
	void Awake () {
        Following = true;
        if (DisableTime != 0)
            IsStopable = true;
    }

    void Start() {
        m_Trans = transform;
    }
	
	// Update is called once per frame
	void Update () {

        if (!Following)
            return;

        if (IsStopable) {
            // Unscaled time keeps the countdown running while timeScale is 0; a DisableTime of 0
            // means the object never stops.
            DisableTime -= Time.unscaledDeltaTime;
            if (DisableTime < 0) {
                enabled = false;
            }
        }

        if (Target) {
            m_Trans.forward = Target.position - m_Trans.position;
        }
    }

}
