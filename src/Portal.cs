/*
 * Teleports a player to a paired portal and disables that pair; unless single-use, a portal
 * re-arms once a player-layer collider leaves it.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    public Portal Tween;
    public bool IsChangeZ;
    public bool IsActive = true;
    /// <summary>
    /// 只做一次传送，如果是双向传送，传送一次后需要重新触发该点
    /// </summary>
    public bool IsSingleTrans = true;
	// Use this for initialization
	void Start ()
    {
        if (IsChangeZ)
        {
            // 1 - x swaps between 0 and 1, so each IsChangeZ portal flips the shared layer once.
            BoardLooper.CurrentLayer = 1 - BoardLooper.CurrentLayer;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
    public void Transfer(Transform trans, Vector3 delta)
    {
        if (!IsActive)
        {
            return;
        }
        if (Tween == null)
        {
            return;
        }
        // Disabling the destination keeps the arrival from sending the player straight back.
        Tween.IsActive = false;
        trans.position = Tween.GetComponent<Transform>().position + delta;
    }
    void OnTriggerExit(Collider c)
    {
        if (IsSingleTrans)
        {
            return;
        }
        if (Player.IsLayerInPlayerLayer(c.gameObject.layer))
        {
            IsActive = true;
        }
    }
}
