using UnityEngine;

public class ObjScroller : MonoBehaviour {
	public Vector3 Velocity;

	private LoopObject m_Looper;

	private Transform m_Trans;

	// Use this for initialization
	void Start ()
	{
		m_Looper = GetComponent<LoopObject>();
		
		m_Trans = GetComponent<Transform>();		
	}

	// Update is called once per frame
	void FixedUpdate () 
	{
		Vector3 v = Velocity;
		// Moves only direct children, then tells the looper so its spawn point and removal count
		// stay aligned.
		foreach (Transform t in m_Trans) {

			t.position += v;
		}

		if (m_Looper != null) {
			
			m_Looper.MoveNextPos(v);
		}
	}
}
