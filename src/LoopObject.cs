/*
 * Keeps a rolling row of spawned copies. While fewer than MinLoops exist, each FixedUpdate
 * instantiates Next as a child at m_NextPos and moves that position forward by LoopDirection times
 * NextSize. AppendNext queues prefabs that replace Next, one per spawn. A scroller moves the
 * copies and passes the same delta to MoveNextPos, which keeps the spawn point in step and removes
 * the oldest copy once the row has moved far enough.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LoopObject : MonoBehaviour
{
	public Vector3 LoopDirection;
	public GameObject Next;
	public int MinLoops = 3;
	public float NextSize;
	public Vector3 InitPos;

    // to give the limited loops
	private Queue<GameObject> m_Nexts;

	protected Queue<Transform> m_ObjQueue;
	protected Vector3 m_NextPos;
	protected Vector3 m_DeltaSum;

	protected Transform m_Trans;

	// Use this for initialization
	protected virtual void Start () 
	{
		m_ObjQueue = new Queue<Transform> ();

		m_Trans = GetComponent<Transform>();

		m_NextPos = InitPos;
	}

	public void AppendNext(GameObject n)
	{
		if (m_Nexts == null) {
			m_Nexts = new Queue<GameObject> ();
		}

		m_Nexts.Enqueue (n);
	}

	/// <summary>
	/// Returns the new child so subclasses can adjust it, or null when nothing was spawned; the
	/// position still moves forward when Next is null.
	/// </summary>
	protected virtual Transform FixedUpdate()
	{
		
		// spawn objects
		if (m_ObjQueue.Count < MinLoops) {
			Transform next = null;
			if (Next != null)
			{
				GameObject n = (GameObject)Instantiate (Next);
				
				next = n.GetComponent<Transform>();
				next.SetParent(m_Trans);
				next.localRotation = Quaternion.identity;
				next.localPosition = m_NextPos;
				
				next.name = Next.name;
				
				m_ObjQueue.Enqueue(next);
			}

			m_NextPos += LoopDirection * NextSize;

			// chage the next declaration
			if (m_Nexts != null && m_Nexts.Any ()) {
				Next = m_Nexts.Dequeue ();
			}

			return next;

		}

		return null;
	}

	// called by objscroller
	public void MoveNextPos(Vector3 delta)
	{	
        // While InitPos is still away from the origin, the delta moves InitPos and the spawn
        // point, and no copy is removed.
        if (InitPos.sqrMagnitude > 0.05f)
        {
            InitPos += delta;

            m_NextPos += delta;
            return;
        }

		m_NextPos += delta;

        // remove oldest
		m_DeltaSum += delta;

        // A copy is removed once the summed movement passes about 1.34 spacings, the square root
        // of 1.8, and one spacing along LoopDirection is then added back. For example, with a
        // spacing of 10 along +z and a scroll of -1 per step, the sum reaches -14 (196 > 180), a
        // copy is removed and the sum becomes -4.
        if (m_DeltaSum.sqrMagnitude > (LoopDirection * NextSize).sqrMagnitude * 1.8f)
        {
            m_DeltaSum += LoopDirection * NextSize;

            RemoveOne();
        }
	}

	void RemoveOne()
	{
		Transform firstObj = m_ObjQueue.Dequeue();
		
		Destroy (firstObj.gameObject);
	}
}
