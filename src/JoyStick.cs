/*
 * Turns the first touch's movement from frame to frame into a move target for the main player.
 * Each frame's finger delta is queued. The sum of the queue, scaled by Sen, is an offset from
 * where the player stood when the current stroke began, and the gap from the player's current
 * position is sent to MoveDest. A turn sharper than IgnoreAngle drops older deltas and restarts
 * from the player's current position; lifting the finger clears the queue and stops the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine.UI;
public class JoyStick : MonoBehaviour {
	public float Sen = 10f;
	public float IgnoreAngle;
	public float ResumeAngle;
	public Image Bg;

	// calculated result
	public Vector2 HandleValue{ get; private set; }

	private Transform m_Handle;

	private bool m_InputDown;

	// for calculating
	private Vector2 m_PrevPos;

	private Vector3 m_PlayerStartPos;

	private Queue<Vector2> m_PrevMoves;

	// Use this for initialization
	void Start () {
		// With an IgnoreAngle of zero, any change of direction counts as a sharp turn.
		if (IgnoreAngle <= 0) {
			Debug.LogError("please set an ignore angle");
		}
		
		m_Handle = GetComponent<ScrollRect> ().content;
		m_PrevMoves = new Queue<Vector2> ();

		Pause (true);
	}

	// Update is called once per frame
	void Update()
	{
		// calculate handleValue
		
		// Determine touch counts
		if (Input.touches.Length > 0)
		{
            Vector2 currPos = Input.touches[0].position;
			
			// do calculation
			m_InputDown = true;

            HandleValue = (currPos - m_PrevPos);

            // The first touch frame has no earlier position, so the delta is set to zero rather
            // than measured from the origin.
            if (m_PrevPos == Vector2.zero)
            {
                HandleValue = Vector2.zero;
            }

            m_PrevPos = currPos;
		}
		else
		{
			m_InputDown = false;
			m_PrevPos = Vector3.zero;
			
            HandleValue = Vector3.zero;

            m_PrevMoves.Clear();

			// While no finger is down, the stroke origin follows the player, so a new stroke
			// starts where the player stands.
			m_PlayerStartPos = Game.Singleton.MainPlayer.Trans.position;			
			Game.Singleton.MainPlayer.MoveDest (Vector3.zero);
		}
		
		// record key
        if (HandleValue != Vector2.zero)
        {
            m_PrevMoves.Enqueue(HandleValue);

            if (m_PrevMoves.Count > 1)
            {
                Vector2 firstValue = m_PrevMoves.First();
                // If the new delta is more than IgnoreAngle degrees from the oldest kept one,
                // entries are removed from the front until the one just removed lies within
                // ResumeAngle of the new delta or the queue is empty.
                if (Vector2.Angle(HandleValue, firstValue) > IgnoreAngle)
                {
                    firstValue = m_PrevMoves.Dequeue();

                    for (; m_PrevMoves.Count > 0 && Vector2.Angle(firstValue, HandleValue) > ResumeAngle; )
                    {
                        firstValue = m_PrevMoves.Dequeue();
                    }


                    // The remaining deltas now count from where the player stands, not from the
                    // old stroke origin.
                    m_PlayerStartPos = Game.Singleton.MainPlayer.Trans.position;
                }
            }
        }
		
		// calculate move amount
		
		Vector2 vec = Vector2.zero;
		foreach (Vector2 v in m_PrevMoves) {
			vec += v;
		}
		vec *= Sen;
		if(vec != Vector2.zero)
		{
			// send the result value to player
			Player p = Game.Singleton.MainPlayer;
            if (p != null)
            {
			
            
			    // Screen x and y map to world x and z; the touch sum ends up scaled by Sen twice
			    // and the position gap once.
			    Vector3 v = new Vector3(vec.x, 0, vec.y) + m_PlayerStartPos - p.Trans.position;

			    v *= Sen;

			    // Gaps of 0.1 or less on both x and z are ignored.
			    if (Mathf.Abs (v.x) > 0.1f || Mathf.Abs (v.z) > 0.1f ) {
				    p.MoveDest (v);
			    }
            }
		}
		
	}

	public void SetHandlePos(Vector3 pos)
	{
		m_Handle.position = pos;
	}

	/// <summary>
	/// Pausing moves the handle back to the centre; the visuals are switched only when Bg is
	/// assigned, and then the handle must have an Image.
	/// </summary>
	public void Pause(bool pause)
	{
		if (pause) {

			m_Handle.localPosition = Vector3.zero;
		}

		if (Bg) {
			Bg.enabled = !pause;

			m_Handle.GetComponent<Image>().enabled = !pause;
		}
	}
}
