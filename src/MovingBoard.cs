/*
 * A Board that carries players. A player that collides with it is parented to its first child so
 * it rides along, and is unparented when it leaves or when the board is destroyed.
 */
using UnityEngine;

	public class MovingBoard : Board {
		private Transform m_SubTrans;

		protected override void Start ()
		{
			base.Start ();

			m_SubTrans = GetComponent<Transform> ().GetChild (0);
		}

		protected override Player OnCollisionEnter (Collision c)
		{
			Player coPlayer = base.OnCollisionEnter (c);

			// Passing true keeps the player's world position, so it does not jump when its parent
			// changes.
			if (coPlayer != null)
				coPlayer.GetComponent<Transform> ().SetParent (m_SubTrans, true);

			return coPlayer;
		}

		protected override void OnCollisionExit (Collision c)
		{
			Player coPlayer = c.collider != null ? c.collider.GetComponent<Player> () : null;

			if (coPlayer != null)
				coPlayer.GetComponent<Transform> ().SetParent (null, true);
				
			base.OnCollisionExit (c);
		}

		protected override void OnDestroy ()
		{
			// Detaches the remaining players first, so they are not destroyed along with the
			// board.
			foreach (Player p in m_CurrPlayer) {

				p.GetComponent<Transform> ().SetParent (null, true);
			}

			base.OnDestroy ();
		}
	}
