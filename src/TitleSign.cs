/*
 * Shows NotifyIcon while a Player is inside the trigger. Pressing Submit there opens one OpenUI
 * instance under UICanvas, which is removed when the player leaves.
 */
using UnityEngine;

public class TitleSign : MonoBehaviour
{
    public GameObject NotifyIcon;
    public Canvas UICanvas;
    public GameObject OpenUI;
    bool m_IsPlayerEntered;
    bool m_IsUIOpened;
    GameObject m_UI;
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!m_IsUIOpened)
        {
            // m_IsUIOpened stops repeated Submit frames from making more copies; only
            // OnTriggerExit resets it.
            if (m_IsPlayerEntered && Input.GetAxisRaw("Submit") > 0)
            {
                showUI();
            }
        }
        // Any axis or Submit input clears PatchUI.ConfirmExit, whether or not the player is
        // inside.
        if (Input.GetAxisRaw("Horizontal") != 0 ||
            Input.GetAxisRaw("Vertical") != 0 ||
            Input.GetAxisRaw("Submit") != 0)
        {
            PatchUI.ConfirmExit = false;
        }
	}
    void showUI()
    {
        m_IsUIOpened = true;
        m_UI = (GameObject)Instantiate(OpenUI);
        Transform t = m_UI.GetComponent<Transform>();
        // Resetting local position, scale and rotation after parenting places the UI at the canvas
        // centre at unit scale.
        t.SetParent(UICanvas.transform);
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        t.localRotation = Quaternion.identity;
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.GetComponent<Player>() != null)
        {
            // Plays the attached AudioSource only if one exists and has a clip.
            if (audio && audio.clip)
            {
                audio.Play();
            }
            m_IsPlayerEntered = true;
            NotifyIcon.SetActive(true);
        }
    }
    void OnTriggerExit(Collider c)
    {
        if (c.GetComponent<Player>() != null)
        {
            m_IsPlayerEntered = false;
            NotifyIcon.SetActive(false);
            // Clearing this lets the UI open again on the next visit.
            m_IsUIOpened =false;
            if (m_UI != null)
            {
                Destroy(m_UI);
                m_UI = null;
            }
        }
    }
}
