/*
 * Starts a faded scene change at most once per instance and does nothing while PatchUI's quit
 * prompt is up. Once loading begins, the Mover set up by DashTo is lerped toward the target in
 * unscaled time, so it keeps moving even if the fader pauses the game.
 */
using UnityEngine;

public class LevelFadeSwitcher : MonoBehaviour {
	public string LevelName;
	public Transform Mover;
	public float DashSpd;

	private Transform m_Target;
	private bool m_IsStartLoad;



	void Awake()
	{
		// Clears the static quit flag left over from an earlier scene, which would otherwise block
		// every load.
		m_IsStartLoad = false;

		PatchUI.ConfirmExit = false;
	}

	public void FadeLoadLevel(string name)
	{
		if (PatchUI.ConfirmExit)
			return;

		// only load once
		if (m_IsStartLoad)
			return;

		m_IsStartLoad = true;

		// An empty argument falls back to the LevelName set in the inspector.
		if (string.IsNullOrEmpty (name)) {

			name = LevelName;
		}

		Game.Singleton.FadeLoadLevel (name);
	}

	public void DashTo(GameObject target)
	{
		m_Target = target.transform;

		Mover.SetParent (null);

		FollowTowards.Following = false;
	}

	void Update()
	{
		if (!m_IsStartLoad || Mover == null || m_Target == null)
			return;

		Mover.position = Vector3.Lerp (Mover.position, m_Target.position, Time.unscaledDeltaTime * DashSpd);

	}
}
