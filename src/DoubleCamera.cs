/*
 * Enables either the single camera or the set of 3D cameras, then eases the rig toward the main
 * player, kept inside the box of the object tagged CameraBound. Once the player's HP reaches zero,
 * the rig heads for the bound's center and the joystick is hidden.
 */
using UnityEngine;

public class DoubleCamera : MonoBehaviour {

    public bool Is3D;

    public float FollowLerp = 1f;

    public Camera SingleCamera;
    public Camera[] Camera3D;
    public JoyStick JoyStickObj;

    public bool XFollow;

    private Transform m_Trans;

    private Bounds m_CamBound;
    
	void Start () {

        if (JoyStickObj)
            JoyStickObj.gameObject.SetActive(true);

        m_Trans = GetComponent<Transform>();
        if (Is3D) {
            SingleCamera.enabled = false;
            foreach (Camera c in Camera3D) {
                c.enabled = true;
            }
        } else {
            SingleCamera.enabled = true;
            foreach (Camera c in Camera3D) {
                c.enabled = false;
            }
        }

        GameObject b = GameObject.FindGameObjectWithTag("CameraBound");
        if (b != null) {
            BoxCollider bc = b.GetComponent<BoxCollider>();
            if (bc != null)
                m_CamBound = bc.bounds;
        }
    }
    
	// Update is called once per frame
	void Update () {
        if (Game.Singleton.MainPlayer) {
            Vector3 target;
            if (Game.Singleton.MainPlayer.HP > 0) {
                // Aims at the midpoint between camera and player, so each target covers only half
                // the gap.
                target = Vector3.Lerp(m_Trans.position, Game.Singleton.MainPlayer.Trans.position, 0.5f);

                // A default Bounds means no CameraBound collider was found, and the target stays
                // unclamped.
                if (m_CamBound != default(Bounds) && !m_CamBound.Contains(target)) {
                    target = new Vector3(
                      Mathf.Max(m_CamBound.min.x, Mathf.Min(m_CamBound.max.x, target.x)),
                      Mathf.Max(m_CamBound.min.y, Mathf.Min(m_CamBound.max.y, target.y)),
                      Mathf.Max(m_CamBound.min.z, Mathf.Min(m_CamBound.max.z, target.z))
                    );
                }
            } else {
                // With no bound found, this center is the origin.
                target =  m_CamBound.center;

                FollowLerp = 1;
            }


            if (FollowLerp != 0) {
                if(!XFollow)
                    target.x = m_Trans.position.x;
                // The step is FollowLerp times the frame time: with FollowLerp 1 and 0.02 seconds,
                // the camera covers 2 percent of the remaining distance.
                m_Trans.position = Vector3.Lerp(m_Trans.position, target, FollowLerp * Time.deltaTime);
            }

            if (Game.Singleton.MainPlayer.HP <= 0) {
                if(JoyStickObj)
                    JoyStickObj.gameObject.SetActive(false);
            }
        }
    }

    
}
