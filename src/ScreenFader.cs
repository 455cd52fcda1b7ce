/*
 * Fades a full-screen image to black, loads LoadLevelName at full dark, fades back out and
 * destroys itself, surviving the scene load through DontDestroyOnLoad.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour
{
    public float FadeInTime;
    public float FadeOutTime;
    public string LoadLevelName;
    public bool GamePause = true;
    Image m_Image;
    bool m_IsFullDark;
    float m_Alpha;
    float m_FadeInPerS;
    float m_FadeOutPerS;
	// Use this for initialization
	void Start ()
    {
        m_Image = GetComponent<Image>();
        if (!m_Image)
        {
            Debug.LogError("Image not set");
            return;
        }
        DontDestroyOnLoad(gameObject);
        // Rates are alpha per second; FadeInTime 0.5 gives 2, reaching full dark in half a second.
        m_FadeInPerS = 1 / FadeInTime;
        m_FadeOutPerS = 1 / FadeOutTime;
        if (GamePause)
        {
            // Update uses unscaled time so the fade still advances while paused; OnDestroy
            // restores the time scale.
            Time.timeScale = 0;
        }
	}
    void OnDestroy()
    {
        if (GamePause)
        {
            Time.timeScale = 1;
        }
    }
	// Update is called once per frame
	void Update ()
    {
	    if(m_IsFullDark)
        {
            m_Alpha -= m_FadeOutPerS * Time.unscaledDeltaTime;
            if (m_Alpha <= 0)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            m_Alpha += m_FadeInPerS * Time.unscaledDeltaTime;
            if (m_Alpha >= 1)
            {
                m_IsFullDark = true;
                // The level loads once, at the switch from fading in to fading out.
                Application.LoadLevel(LoadLevelName);
            }
        }
        m_Image.color = new Color(0, 0, 0, m_Alpha);
	}
}
