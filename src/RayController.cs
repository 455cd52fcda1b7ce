/*
 * Tilts this object between two rotations depending on whether BlockLayer geometry lies between
 * two eye points and the SeeDest targets.
 */
using UnityEngine;

public class RayController : MonoBehaviour
{
    public LayerMask BlockLayer;
    public Vector3 MinRotate;
    public Vector3 MaxRotate;
    public Transform SeeRayFromLow;
    public Transform SeeRayFromHigh;
    public Transform[] SeeDest;
    
	// Use this for initialization
    Transform m_Trans;
    Quaternion m_MinR;
    Quaternion m_MaxR;
	void Start ()
    {
        m_Trans = GetComponent<Transform>();
        m_MinR = Quaternion.Euler(MinRotate);
        m_MaxR = Quaternion.Euler(MaxRotate);
	}
	
	// Update is called once per frame
	void Update ()
    {
        // lookUp stays true only if no high ray is blocked; lookDown becomes true if any low ray
        // is blocked.
        bool lookUp = true;
        bool lookDown = false;
        foreach (var item in SeeDest)
        {
            Vector3 d = item.position - SeeRayFromLow.position;
            var r = item.position - SeeRayFromHigh.position;
            Ray lowR = new Ray(SeeRayFromLow.position,d);
            Ray highR = new Ray(SeeRayFromHigh.position, r);
            lookUp &= !Physics.Raycast(highR,r.magnitude, BlockLayer);
            lookDown |= Physics.Raycast(lowR, d.magnitude, BlockLayer);
        }
        if (lookUp)
        {
            // RotateTowards turns at most 0.8 degrees per frame; a clear high view turns toward
            // MinRotate, otherwise a blocked low view turns toward MaxRotate, and with neither the
            // rotation holds.
            m_Trans.rotation = Quaternion.RotateTowards(m_Trans.rotation, m_MinR, 0.8f);
        }
        else if(lookDown)
        {
            m_Trans.rotation = Quaternion.RotateTowards(m_Trans.rotation, m_MaxR, 0.8f);
        }
	}
}
