/*
 * Eases this object's y toward Target, which defaults to the main player at Start, and snaps back
 * to its starting position when Target is gone.
 */
using UnityEngine;

public class FollowPlayerY : MonoBehaviour {

    public Transform Target;
    public float LerpValue = 7.5f;

    private Vector3 m_OriginalPos;

    // Use this for initialization
    void Start () {
        m_OriginalPos = transform.position;

        if (Target == null) {
            Target = Game.Singleton.MainPlayer.transform;
        }
    }
	
	// Update is called once per frame
	void Update () {
	   if(Target!=null)
        transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, Target.position.y, transform.position.z), Time.deltaTime * LerpValue);
        else
        transform.position = m_OriginalPos;
    }
}
