/*
 * On start, clears the level-loaded flag, shows the scores only once a high score exists, marks a
 * new best and sets the box toggles from the saved flag. Each frame it handles a two-press quit:
 * the first Cancel shows QuitImg, and a second Cancel after letting go quits. Any move or submit
 * input closes the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatchUI : MonoBehaviour {
	public Text Score;
	public Text HighScore;
	public Image HighScoreBg;
    public Image NewHighIcon;

	public Toggle HaveBox;
	public Toggle HaveNoBox;

    public Image QuitImg;


	/// <summary>
	/// Static so that LevelFadeSwitcher can block scene loads while the quit prompt is up.
	/// </summary>
	public static bool ConfirmExit;

    private bool m_CancelReleased;

	void Start () {

        Game.Singleton.Reset();

		bool isShowScore = Game.Singleton.HighScore > 0;
		Score.gameObject.SetActive (isShowScore);
		HighScore.gameObject.SetActive (isShowScore);

		if (isShowScore) {
            // to update the highscore mode
            Score.text = Game.Singleton.Score.ToString();
            HighScore.text = Game.Singleton.HighScore.ToString();

            // Equality also holds when this run only tied the previous best.
            NewHighIcon.gameObject.SetActive(Game.Singleton.Score == Game.Singleton.HighScore);

		}

        if (Game.Singleton.HaveBox)
        {
            HaveBox.isOn = true;
        }
        else
        {
            HaveNoBox.isOn = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetAxisRaw("Cancel") > 0)
        {
            // first
            if (!ConfirmExit)
            {
                ConfirmExit = true;

                QuitImg.gameObject.SetActive(true);

            }
            // second
            else if (m_CancelReleased)
            {
                ConfirmExit = false;
                Application.Quit();
            }

            // Cleared while the key is held, so one long press cannot both open and confirm the
            // prompt.
            m_CancelReleased = false;
        }
        else
        {
            m_CancelReleased = true;
        }

        // exit quit confirm
        if (Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("Submit") != 0)
        {
            ConfirmExit = false;
            QuitImg.gameObject.SetActive(false);
        }
    }
}
