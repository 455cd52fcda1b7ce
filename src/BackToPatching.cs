/*
 * Two-step exit from a level: the first Cancel press pauses time and shows QuitImg, and a second
 * press after release resumes time and fades to the patchUI scene. Any move or Submit input
 * dismisses the prompt and resumes time.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackToPatching : MonoBehaviour {

    private bool m_CancelReleased;

    public Image QuitImg;

    // Use this for initialization
    void Start () {
        PatchUI.ConfirmExit = false;
    }
	
	// Update is called once per frame
	void Update () {

        if (Input.GetAxisRaw("Cancel") > 0) {
            if (!PatchUI.ConfirmExit) {
                Time.timeScale = 0f;
                PatchUI.ConfirmExit = true;
                QuitImg.gameObject.SetActive(true);
            } else {
                // Cancel must be released between presses, so holding it down never skips the
                // prompt.
                if (m_CancelReleased) {
                    Time.timeScale = 1f;
                    PatchUI.ConfirmExit = false;
                    GetComponent<LevelFadeSwitcher>().FadeLoadLevel("patchUI");
                }
            }
            m_CancelReleased = false;
        } else {
            m_CancelReleased = true;
        }

        if (Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("Submit") != 0) {
            QuitImg.gameObject.SetActive(false);
            PatchUI.ConfirmExit = false;
            Time.timeScale = 1f;
        }
    }
}
