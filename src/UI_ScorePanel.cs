/*
 * Copies the game's coin count and score into labels, redrawing each only when its value changes,
 * and fills the optional depth and coin-price labels once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ScorePanel : MonoBehaviour
{
    public Text LbCoin;
    public Text LbScore;
    public Text LbDepth;
    public Text LbPrice;

    /// <summary>
    /// Last values drawn, kept so Update can compare against them.
    /// </summary>
    int m_Coin;
    int m_Score;

    void Start()
    {
        m_Coin = Game.Singleton.Coin;
        m_Score = Game.Singleton.Score;

        LbCoin.text = m_Coin.ToString();
        // The n0 format adds group separators, e.g. 1234567 becomes 1,234,567 under an English
        // culture.
        LbScore.text = string.Format("{0:n0}", m_Score);

        if( LbDepth != null )
        {
            BoardLooper level = Game.Singleton.LevelObj;
            // With no level object the depth label falls back to 100.
            LbDepth.text = level? level.Level.ToString() : "100";
        }

        if( LbPrice != null )
        {
            LbPrice.text = "+" + Game.Singleton.CoinPrice.ToString();
        }
    }

    void Update()
    {
        if( m_Coin != Game.Singleton.Coin )
        {
            m_Coin = Game.Singleton.Coin;
            LbCoin.text = m_Coin.ToString();
        }

        if( m_Score != Game.Singleton.Score )
        {
            m_Score = Game.Singleton.Score;
            LbScore.text = string.Format("{0:n0}", m_Score);
        }

        // After game over, any horizontal or vertical input puts selection on the first child
        // button so a gamepad can reach it.
        if( Game.Singleton.IsGameOver )
        {
            // Bind gamepad keys
            if(Input.GetAxis("Horizontal") != 0.0f || Input.GetAxis("Vertical") != 0.0f)
            {
                Button selBtn = GetComponentInChildren<Button>();
                if( selBtn != null )
                {
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(selBtn.gameObject);
                }
            }
        }
    }

    public void GameOver()
    {

        Game.Singleton.MainPlayer.ClickGameOver();
    }
}
